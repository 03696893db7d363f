using System;
using System.IO;
using SpaceAdventure;
using Xunit;

namespace SpaceAdventure.Tests
{
    public class SaveTests
    {
        static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "nova-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        // Hub, then SYSTEM.
        const string ToSystem = Play.ToHub + "Down\nDown\nDown\nDown\nDown\nEnter\n";

        [Fact]
        public void SystemSavesToTheChosenSlotAndListsIt()
        {
            Main game;
            string root = NewRoot();
            string output = Play.Run(ToSystem + "Down\nEnter\n", out game, true, root);
            Assert.True(File.Exists(Path.Combine(root, Main.storagePath, "SavedGames", "system_1.tea")));
            string frame = Play.LastFrame(output);
            Assert.Contains("--EMPTY--\nTime: 0:0:", frame);
            Assert.Contains("Credits: 0\n--EMPTY--", frame);
        }

        [Fact]
        public void LoadRestoresDifficultyAndLists()
        {
            Main game;
            string root = NewRoot();
            // Lancer, read the mail, save to slot 0.
            Play.Run("Space\nEnter\nDown\nDown\nEnter\nEnter\nEnter\nEscape\nEscape\n"
                     + "Down\nDown\nDown\nDown\nDown\nEnter\nEnter\n", out game, true, root);
            string output = Play.Run("Space\nDown\nEnter\nEnter\n", out game, true, root);
            Assert.Contains("Time: 0:0:", output);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
            Assert.Equal(Main.Difficulty.Lancer, Main.currentDifficulty);
            Assert.True(game.mails[0].isRead);
            Assert.Contains("\nMAIL\nMISSIONS", Play.LastFrame(output));
        }

        [Fact]
        public void TrialKeepsSystemAndLoadClosed()
        {
            Main game;
            string root = NewRoot();
            Play.Run(ToSystem, out game, false, root);
            Assert.Equal(Menu.CurrentState.Hub, game.menu.currentState);
            Assert.False(Directory.Exists(Path.Combine(root, Main.storagePath)));

            Play.Run("Space\nDown\nEnter\n", out game, false, root);
            Assert.Equal(Title.CurrentState.Hub, game.title.currentState);
        }
    }
}
