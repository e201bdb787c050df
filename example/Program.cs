// Does the game's part: starts the scripts, hands them keys and ticks as stdin says, prints the state.
using System;
using System.Linq;
using System.Windows.Forms;
using Captain_America__IV;
using GTA;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            // The array order is the order in which every key press and every tick reaches the two
            // scripts.
            var scripts = new Script[] { new Idle_Script(), new The_mod() };
            var ped = Game.LocalPlayer.Character;
            int time = 0;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ');
                if (words[0] == "wait")
                {
                    // A wait advances the clock one millisecond at a time, and a script ticks on
                    // each millisecond that is a multiple of its Interval. For example, a script
                    // with Interval 50 given "wait 120" from 0 ticks at 50 and 100.
                    for (int end = time + int.Parse(words[1]); time < end; )
                    {
                        time++;
                        foreach (var script in scripts.Where(s => time % s.Interval == 0))
                        {
                            script.RaiseTick();
                        }
                    }
                }
                else if (words[0] == "wanted")
                {
                    Game.LocalPlayer.WantedLevel = int.Parse(words[1]);
                }
                else if (words[0] == "health")
                {
                    ped.Health = int.Parse(words[1]);
                }
                else
                {
                    // Any other first word must be an exact Keys member name such as "N";
                    // Enum.Parse throws on anything else.
                    var key = (Keys)Enum.Parse(typeof(Keys), words[0]);
                    // The key is held only while the KeyDown handlers run, so an isKeyPressed
                    // check made later, during a tick, sees it released.
                    Game.HeldKeys.Add(key);
                    foreach (var script in scripts)
                    {
                        script.RaiseKeyDown(key);
                    }
                    Game.HeldKeys.Remove(key);
                }
                // One status line is printed per command, listing each world object with whether
                // it is attached to this ped and whether its collision is on.
                Console.WriteLine("{0} ms: {1}, {2}, switch blocked {3}, no ragdoll {4}, proofs {5}, health {6}, wanted {7}; {8}",
                    time, ped.Animation, ped.InHand, ped.BlockWeaponSwitching, ped.PreventRagdoll, string.Join("/", ped.Proofs),
                    ped.Health, Game.LocalPlayer.WantedLevel, string.Join(", ", World.Objects.Select(o => o.Model + (o.AttachedTo == ped ? " attached" : "") + (o.Collision ? " solid" : ""))));
            }
        }
    }
}
