/*
 * Every test resets the shared static game state in the constructor and then builds both scripts
 * fresh: a new player, no world objects, no held game keys and no ini file. The tests drive the
 * scripts only by raising their KeyDown and Tick events. They read the results back from the ped,
 * the world's object list and the ini file. Press works like the key branch of example/Program.cs,
 * and TimedTick measures how long one idle tick blocks.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Captain_America__IV;
using GTA;
using Xunit;

namespace Tests
{
    public class ModTests
    {
        Idle_Script idle;
        The_mod mod;
        Ped ped;

        public ModTests()
        {
            Game.LocalPlayer = new Player();
            World.Objects.Clear();
            // HeldKeys needs no clearing here, because Press removes every key it adds.
            Game.HeldGameKeys.Clear();
            // With no ini present, constructing The_mod is expected to write the default hotkey
            // section that the hotkey test reads back.
            File.Delete("scripts/CaptainAmerica_IV.ini");
            idle = new Idle_Script();
            mod = new The_mod();
            ped = Game.LocalPlayer.Character;
        }

        /// <summary>
        /// The key is held only while the two KeyDown handlers run, so an isKeyPressed check inside
        /// a handler sees it and a later tick does not.
        /// </summary>
        void Press(Keys key)
        {
            Game.HeldKeys.Add(key);
            idle.RaiseKeyDown(key);
            mod.RaiseKeyDown(key);
            Game.HeldKeys.Remove(key);
        }

        /// <summary>
        /// The wanted test takes a tick of 5900 ms or more to mean the voice line played, and a
        /// quicker tick to mean it did not.
        /// </summary>
        long TimedTick()
        {
            var watch = Stopwatch.StartNew();
            idle.RaiseTick();
            return watch.ElapsedMilliseconds;
        }

        [Fact]
        public void ShieldStanceTogglesAndGameKeyForcesIt()
        {
            Press(Keys.N);
            idle.RaiseTick();
            Assert.Equal("combat_idle", ped.Animation);
            Assert.Equal(Weapon.Unarmed, ped.InHand);
            Assert.True(ped.BlockWeaponSwitching);
            Press(Keys.N);
            Assert.False(ped.BlockWeaponSwitching);
            ped.ClearAll();
            Game.HeldGameKeys.Add((GameKey)1);
            idle.RaiseTick();
            Assert.Equal("combat_idle", ped.Animation);
        }

        [Fact]
        public void DodgeSuppressesStanceAndIsRefusedInAVehicle()
        {
            Press(Keys.N);
            Press(Keys.B);
            Assert.Equal("equip-shield", ped.Animation);
            Assert.True(ped.PreventRagdoll);
            Assert.Equal(new[] { true, true, true, false, true }, ped.Proofs);
            idle.RaiseTick();
            Assert.Equal("equip-shield", ped.Animation);
            Press(Keys.B);
            ped.ClearAll();
            ped.InVehicle = true;
            Press(Keys.B);
            Assert.Null(ped.Animation);
        }

        [Fact]
        public void WantedVoiceLinePlaysOncePerWantedEpisode()
        {
            Game.LocalPlayer.WantedLevel = 2;
            Assert.True(TimedTick() >= 5900);
            Assert.True(TimedTick() < 5900);
            // One tick at level 0 ends the wanted episode, so the next nonzero level counts as a
            // new episode and plays the line again.
            Game.LocalPlayer.WantedLevel = 0;
            idle.RaiseTick();
            Game.LocalPlayer.WantedLevel = 1;
            Assert.True(TimedTick() >= 5900);
        }

        [Fact]
        public void HotkeysComeFromTheIniWithDefaultsForBadEntries()
        {
            Assert.Equal(new[] { "[HOTKEYS]", "Spawn Shield=N", "Dodge=B", "Dive=M" }, File.ReadAllLines(mod.Settings.Filename));
            // "Nope" is not a Keys name, so Dive falls back to its default M, while Spawn Shield
            // moves from N to K and N then spawns nothing.
            File.WriteAllLines(mod.Settings.Filename, new[] { "[HOTKEYS]", "Spawn Shield=K", "Dive=Nope" });
            mod = new The_mod();
            Press(Keys.N);
            Assert.Empty(World.Objects);
            Press(Keys.K);
            Press(Keys.M);
            mod.RaiseTick();
            Assert.Equal("shielddive", ped.Animation);
        }

        [Fact]
        public void ShieldSpawnsAttachedBesideASolidOneAndIsRemoved()
        {
            Press(Keys.N);
            // One press creates two objects: the first has collision on and the second is attached
            // to the ped.
            Assert.Equal(2, World.Objects.Count);
            Assert.True(World.Objects[0].Collision);
            Assert.Same(ped, World.Objects[1].AttachedTo);
            Press(Keys.N);
            Assert.Empty(World.Objects);
        }

        [Fact]
        public void ShieldDivePlaysOncePerPressOnlyWithTheShield()
        {
            Press(Keys.M);
            mod.RaiseTick();
            Assert.Null(ped.Animation);
            Press(Keys.N);
            mod.RaiseTick();
            Assert.Equal("shielddive", ped.Animation);
            ped.ClearAll();
            mod.RaiseTick();
            Assert.Null(ped.Animation);
        }

        [Fact]
        public void HealthRegeneratesBelowHundredOnly()
        {
            ped.Health = 99;
            mod.RaiseTick();
            // One tick raises 99 to 104, so regeneration can overshoot 100; at exactly 100 the
            // health stays the same.
            Assert.Equal(104, ped.Health);
            ped.Health = 100;
            mod.RaiseTick();
            Assert.Equal(100, ped.Health);
        }
    }
}
