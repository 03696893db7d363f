using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using SpaceAdventure;
using Xunit;

// The game and the stand-in keep static state and share the console, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpaceAdventure.Tests
{
    /// <summary>
    /// Runs the game as Program does, with a step script on standard input, and returns what it
    /// printed.
    /// </summary>
    public static class Play
    {
        // Start screen, title, Start, Pilot: the menu hub.
        public const string ToHub = "Space\nEnter\nDown\nEnter\n";

        public static string Run(string script, out Main game, bool paid = false, string storageRoot = null)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Environment.SetEnvironmentVariable("STORAGE_ROOT", storageRoot);
            Guide.IsTrialMode = !paid;
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(script));
            try
            {
                using (game = new Main())
                    game.Run();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
                Guide.IsTrialMode = true;
            }
            return output.ToString();
        }

        public static string Run(string script)
        {
            Main game;
            return Run(script, out game);
        }

        // Hub -> MISSIONS -> the mission on the given row -> briefing -> launch.
        public static string Launch(int row)
        {
            return "Down\nEnter\n" + Times("Down", row) + "Enter\nEnter\n";
        }

        // Training Zone in the Beam: shoot the debris ahead and the drone, turn right and shoot
        // that debris, turn back, fire a missile and fly through the powerup to the waypoint.
        public const string TrainingZone = "Space 120\nRight 31\nSpace 40\nLeft 31\nRightControl\nSpace\nUp 60\n120\n";
        // Pirate Clean Up: the two drones stand in a line ahead.
        public const string PirateCleanUp = "Space 150\n60\n";
        // Last Paycheck: two debris ahead make the 10 points.
        public const string LastPaycheck = "Space 100\n60\n";
        // A five second survive mission.
        public const string Survive = "300\n";

        // A key pressed several times, a step each.
        public static string Times(string step, int count)
        {
            string steps = "";
            for (int i = 0; i < count; i++)
                steps += step + "\n";
            return steps;
        }

        // The texts of the last frame printed.
        public static string LastFrame(string output)
        {
            return output.Substring(output.LastIndexOf("--- "));
        }
    }
}
