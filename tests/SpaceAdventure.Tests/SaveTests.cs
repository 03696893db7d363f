/*
 * Tests saving and loading by driving the game with key scripts through Play.Run, each test
 * against its own storage root passed as STORAGE_ROOT. A save run and a later load run share only
 * the files on disk under that root. Paid runs may save and load, while the trial run checks that
 * both screens stay shut.
 */
using System;
using System.IO;
using SpaceAdventure;
using Xunit;

namespace SpaceAdventure.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// A new folder with a GUID name, so each test starts with no saved slots and tests can't
        /// see each other's saves.
        /// </summary>
        static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        // Hub, then SYSTEM.
        static readonly string ToSystem = Play.ToHub + Play.Times("Down", 5) + "Enter\n";

        [Fact]
        public void SystemSavesToTheChosenSlotAndListsIt()
        {
            Main game;
            string root = NewRoot();
            // From SYSTEM, Down then Enter picks the second slot, index 1, which is why the file
            // is system_1.tea.
            string output = Play.Run(ToSystem + "Down\nEnter\n", out game, true, root);
            Assert.True(File.Exists(Path.Combine(root, Main.storagePath, "SavedGames", "system_1.tea")));
            string frame = Play.LastFrame(output);
            // The saved slot is listed between two empty ones, showing its time and zero credits.
            Assert.Contains("--EMPTY--\nTime: 0:0:", frame);
            Assert.Contains("Credits: 0\n--EMPTY--", frame);
        }

        [Fact]
        public void AFailedSaveIsShown()
        {
            Main game;
            // A storage root that is a file, so the save folder can't be made.
            string root = Path.GetTempFileName();
            string output = Play.Run(ToSystem + "Enter\n", out game, true, root);
            Assert.Contains("--EMPTY--\nSave Failed", Play.LastFrame(output));
        }

        [Fact]
        public void LoadRestoresCreditsListsAndDifficulty()
        {
            Main game;
            string root = NewRoot();
            // Rookie, Training Zone flown, the first mail read, saved to slot 0.
            Play.Run("Space\nEnter\nEnter\n" + Play.Launch(0) + Play.TrainingZone + "Enter\n"
                     + "Enter\nEnter\nEscape\nEscape\n" + Play.Times("Down", 5) + "Enter\nEnter\n", out game, true, root);
            // A second game on the same root: Down to the title's load entry, Enter, then Enter on
            // slot 0.
            string output = Play.Run("Space\nDown\nEnter\nEnter\n", out game, true, root);
            Assert.Contains("Time: 0:0:", output);
            Assert.Contains("Credits: 560\n--EMPTY--", output);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
            Assert.Equal(560, game.system.credits);
            Assert.Equal(Main.Difficulty.Rookie, Main.currentDifficulty);
            Assert.Equal(3, game.missions.Count);
            Assert.True(game.missions[0].isVr);
            Assert.True(game.mails[0].isRead);
            Assert.False(game.mails[1].isRead);
        }

        [Fact]
        public void TrialKeepsSystemAndLoadClosed()
        {
            Main game;
            string root = NewRoot();
            Play.Run(ToSystem, out game, false, root);
            Assert.Equal(Menu.CurrentState.Hub, game.menu.currentState);
            // No storage folder means nothing was written.
            Assert.False(Directory.Exists(Path.Combine(root, Main.storagePath)));

            // The load keys again, with the title expected to stay on its hub.
            Play.Run("Space\nDown\nEnter\n", out game, false, root);
            Assert.Equal(Title.CurrentState.Hub, game.title.currentState);
        }
    }
}
