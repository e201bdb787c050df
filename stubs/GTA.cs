// Stand-in for the game and its .NET script hook: the members that the scripts call, on one in-memory
// player, world and keyboard, and what example/ and the tests use to hold keys and raise events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GTA
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        public Keys Key;
    }

    public enum AnimationFlags { }

    public enum GameKey { }

    public enum Weapon { Unarmed }

    public class AnimationSet
    {
        public AnimationSet(string name)
        {
        }
    }

    public class Script
    {
        public Player Player => Game.LocalPlayer;
        public SettingsFile Settings = new SettingsFile();
        public int Interval;
        public event KeyEventHandler KeyDown;
        public event EventHandler Tick;

        public void Wait(int ms) => Thread.Sleep(ms);

        public void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs { Key = key });

        public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
    }

    public static class Game
    {
        public static Player LocalPlayer = new Player();
        public static HashSet<Keys> HeldKeys = new HashSet<Keys>();
        public static HashSet<GameKey> HeldGameKeys = new HashSet<GameKey>();

        public static bool isKeyPressed(Keys key) => HeldKeys.Contains(key);

        public static bool isGameKeyPressed(GameKey key) => HeldGameKeys.Contains(key);

        public static bool Exists(Object o) => World.Objects.Contains(o);
    }

    public class Player
    {
        public Ped Character = new Ped();
        public int WantedLevel;
    }

    public class Ped
    {
        public Vector3 Position;
        public int Health = 100;
        public bool PreventRagdoll, isRagdoll, BlockWeaponSwitching, InVehicle, isGettingIntoAVehicle;
        public bool isInWater, isInAir, isShooting, isOnFire, isIdle = true;
        public string Animation;
        public Weapon? InHand;
        public bool[] Proofs = new bool[5];

        // The ped takes its own tasks and holds its own weapons.
        public Ped Task => this;
        public Ped Weapons => this;

        public bool isInVehicle() => InVehicle;

        public void MakeProofTo(bool bullets, bool fire, bool explosions, bool falls, bool melee)
        {
            Proofs = new[] { bullets, fire, explosions, falls, melee };
        }

        public void CancelAmbientSpeech()
        {
        }

        public void PlayAnimation(AnimationSet set, string name, float speed, AnimationFlags flags = 0) => Animation = name;

        public void ClearAll() => Animation = null;

        public void Select(Weapon weapon) => InHand = weapon;
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3 Around(float distance) => new Vector3 { X = X + distance, Y = Y, Z = Z };
    }

    public class Object
    {
        public string Model;
        public Ped AttachedTo;
        public bool Collision;

        public void Delete() => World.Objects.Remove(this);
    }

    public static class World
    {
        public static List<Object> Objects = new List<Object>();

        public static Object CreateObject(string model, Vector3 position)
        {
            var created = new Object { Model = model };
            Objects.Add(created);
            return created;
        }
    }

    public class SettingsFile
    {
        public string Filename = Path.Combine(Directory.GetCurrentDirectory(), "scripts", "CaptainAmerica_IV.ini");

        public void SetValue(string name, string category, object value)
        {
            var lines = Read();
            if (!lines.Contains("[" + category + "]"))
            {
                lines.Add("[" + category + "]");
            }
            int at = Find(lines, name, category);
            if (at == lines.Count || lines[at].StartsWith("["))
            {
                lines.Insert(at, "");
            }
            lines[at] = name + "=" + value;
            File.WriteAllLines(Filename, lines);
        }

        public Keys GetValueKey(string name, string category, Keys defaultValue)
        {
            var lines = Read();
            int at = Find(lines, name, category);
            Keys key;
            return at > 0 && at < lines.Count && Enum.TryParse(lines[at].Split('=').Last(), out key) ? key : defaultValue;
        }

        List<string> Read() => File.Exists(Filename) ? File.ReadAllLines(Filename).ToList() : new List<string>();

        // The line of the entry in that section, else where the section ends (0 when there is none).
        static int Find(List<string> lines, string name, string category)
        {
            int at = lines.IndexOf("[" + category + "]") + 1;
            while (at > 0 && at < lines.Count && !lines[at].StartsWith("[") && lines[at].Split('=')[0].Trim() != name)
            {
                at++;
            }
            return at;
        }
    }
}

namespace GTA.Native
{
    public static class Function
    {
        /// <summary>
        /// In this stub, every native name other than these two does nothing and returns nothing,
        /// whereas the real Function.Call invokes the game's native function of that name.
        /// </summary>
        public static void Call(string name, params object[] arguments)
        {
            var target = (Object)arguments[0];
            if (name == "ATTACH_OBJECT_TO_PED")
            {
                target.AttachedTo = (Ped)arguments[1];
            }
            else if (name == "SET_OBJECT_COLLISION")
            {
                target.Collision = (bool)arguments[1];
            }
        }
    }
}
