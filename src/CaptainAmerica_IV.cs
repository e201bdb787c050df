/*
 * Two independent game scripts drive a shield-carrying character, each on its own timer and
 * sharing no fields. Idle_Script ticks once a second and, while its stance flag is on and the
 * player is idle and on foot, forces an unarmed combat-idle animation and locks weapon switching.
 * It also plays a sound clip once each time the wanted level rises from zero. The_mod ticks every
 * 10 ms; it spawns or removes shield objects on a hotkey, heals the player in steps, and plays a
 * one-shot dive animation. Both react to key presses through their own KeyDown handlers, so one
 * default key can toggle state in both scripts at once.
 */
using System;
using System.IO;
using System.Media;
using System.Linq;
using GTA;
using GTA.Native;
using System.Windows.Forms;


namespace Captain_America__IV
{
    public partial class Idle_Script : Script
    {
        /// <summary>
        /// Toggled by key presses and read by OnTick; wanted latches the sound so it plays once per
        /// wanted episode.
        /// </summary>
        bool dodge, stance, wanted;
        AnimationSet animset;
        AnimationFlags animflag1;
        SoundPlayer externalsound;

        public Idle_Script()
        {
            dodge = false;

            stance = false;

            wanted = false;

            this.animset = new AnimationSet("CaptainAmerica_mod");

            this.animflag1 = (AnimationFlags)(288 + 1024);

            this.KeyDown += new GTA.KeyEventHandler(OnKeyDown);

            this.Tick += new EventHandler(OnTick);

            // One tick per second, so the stance check and the wanted check react with up to a
            // second of delay.
            base.Interval = 1000;
        }

        public void OnKeyDown(object sender, GTA.KeyEventArgs e)
        {
            // Read through this script's own Settings on every press, unlike The_mod, which reads
            // its keys once in its constructor.
            if (Game.isKeyPressed(Settings.GetValueKey("Dodge", "HOTKEYS", Keys.B))) // dodge
            {
                // The key toggles dodge. The animation plays only on the press that sets it true, and
                // while it stays true the idle stance below is suppressed.
                if (dodge)
                {
                    dodge = false;
                }
                else
                {
                    dodge = true;
                    if (!Player.Character.isInVehicle() && !Player.Character.isGettingIntoAVehicle && dodge && !Player.Character.isInWater && stance == true && !Player.Character.isRagdoll)
                    {
                        Player.Character.PreventRagdoll = true;
                        Player.Character.Task.PlayAnimation(this.animset, "equip-shield", 1f, this.animflag1);
                        // These proofs stay set until the next stance tick, which clears them all
                        // again.
                        Player.Character.MakeProofTo(true, true, true, false, true);
                    }
                }
            }

            // Hard-coded N, which is also The_mod's default shield key, so with default settings
            // one press toggles both the stance here and the shield there.
            if (Game.isKeyPressed(Keys.N))
            {
                if (stance)
                {
                    stance = false;
                    // Turning the stance off releases the weapon lock that every stance tick
                    // reapplies.
                    Player.Character.BlockWeaponSwitching = false;
                }
                else
                {
                    stance = true;
                }
            }
        }

        public void OnTick(object sender, EventArgs e)
        {
            Player.Character.CancelAmbientSpeech();

            // The game-key check is OR'ed with the whole condition, so holding it forces the idle
            // stance even in a vehicle or with the stance toggled off.
            if ((!Player.Character.isInVehicle() && !Player.Character.isInAir && !Player.Character.isShooting && !Player.Character.isGettingIntoAVehicle && !Player.Character.isOnFire && !Player.Character.isInWater && stance && dodge == false && Player.Character.isIdle) || Game.isGameKeyPressed((GameKey)1))
            {
                Player.Character.PreventRagdoll = false;
                Player.Character.Weapons.Select(Weapon.Unarmed);
                Player.Character.Task.PlayAnimation(this.animset, "combat_idle", 1f, this.animflag1);
                Player.Character.MakeProofTo(false, false, false, false, false);
                Player.Character.BlockWeaponSwitching = true;
            }

            // The wanted flag is the edge detector: it goes true here and back to false only when
            // the level drops to 0.
            if (Player.WantedLevel > 0 && wanted != true)
            {
                wanted = true;
                externalsound = new SoundPlayer();
                externalsound.SoundLocation = @".\scripts\CapIV\getout.wav";
                externalsound.Load();
                externalsound.Play();
                // Wait pauses this script for six seconds, so no stance checks run while the clip
                // plays.
                Wait(6000);
                externalsound.Stop();
                externalsound.Dispose();
            }

            if (Player.WantedLevel == 0)
            {
                wanted = false;
            }
        }
    }
    public partial class The_mod : Script
    {
        bool activate, sdive;
        AnimationSet animset;
        AnimationFlags animflag1;
        Keys equip, dodge, dive;
        GTA.Object Shield, solidShield;

        public The_mod()
        {
            this.activate = false;

            this.sdive = false;

            this.animset = new AnimationSet("CaptainAmerica_mod");

            this.animflag1 = (AnimationFlags)(272 + 1024);

            // Defaults are written only when the settings file is missing, so an existing file
            // keeps whatever bindings it holds.
            if (!File.Exists(base.Settings.Filename))
            {
                base.Settings.SetValue("Spawn Shield", "HOTKEYS", Keys.N);
                base.Settings.SetValue("Dodge", "HOTKEYS", Keys.B);
                base.Settings.SetValue("Dive", "HOTKEYS", Keys.M);
            }

            // Read once here, so a changed binding takes effect only when the script is
            // constructed again.
            equip = base.Settings.GetValueKey("Spawn Shield", "HOTKEYS", Keys.N);
            dodge = base.Settings.GetValueKey("Dodge", "HOTKEYS", Keys.B);
            dive = base.Settings.GetValueKey("Dive", "HOTKEYS", Keys.M);

            this.KeyDown += new GTA.KeyEventHandler(OnKeyDown);

            this.Tick += new EventHandler(OnTick);

            base.Interval = 10;

            if (Game.Exists(Shield) && Game.isGameKeyPressed((GameKey)29))
            {
                Shield.Delete();
            }
        }

        public void OnKeyDown(object sender, GTA.KeyEventArgs e)
        {
            if (Game.isKeyPressed(equip)) // shield
            {
                if (activate == false)
                {
                    // Two shield objects are made: this loose one gets collision, and the next one
                    // is attached to the player.
                    solidShield = World.CreateObject("shield", Player.Character.Position.Around(4f));
                    Shield = World.CreateObject("shield", Player.Character.Position.Around(4f));
                    Function.Call("ATTACH_OBJECT_TO_PED", Shield, Player.Character, 1219, 0f, 0f, 0f, 0f, 1f, 0.200f, 0);
                    activate = true;
                    Function.Call("SET_OBJECT_COLLISION", solidShield, true);
                }
                else
                {
                    // Deletes both objects from the previous press; activate ensures they exist
                    // before this branch runs.
                    Shield.Delete();
                    solidShield.Delete();
                    activate = false;
                }
            }
            if (Game.isKeyPressed(dive)) // dive
            {
                if (sdive)
                {
                    sdive = false;
                }
                else
                {
                    sdive = true;
                }
            }
        }

        public void OnTick(object sender, EventArgs e)
        {
            // With the 10 ms interval this heals quickly, and it can overshoot: health 98 becomes
            // 103, while 60 reaches exactly 100 after eight ticks.
            if (Player.Character.Health < 100)
            {
                Player.Character.Health += 5;
            }

            // The dive plays once each time sdive is set while activate is on.
            if (!Player.Character.isInVehicle() && !Player.Character.isGettingIntoAVehicle && sdive && activate && !Player.Character.isInWater)
            {
                Player.Character.Task.ClearAll();
                Player.Character.isRagdoll = false;
                Player.Character.PreventRagdoll = true;
                Player.Character.Task.PlayAnimation(this.animset, "shielddive", 1f);
                Player.Character.MakeProofTo(false, false, false, true, false);
                // Clearing sdive makes the dive one-shot; the dive key must be pressed again to
                // set it.
                sdive = false;
            }
        }
    }
}
