/*
 * Drives the whole game through text step scripts and checks the title screen, credits, hub menu,
 * mail, ship yard, shop and config. Results come from the printed frames and from the game's
 * fields after the run. A step line names the keys held for one frame unless it ends in a number:
 * "30" alone holds nothing for 30 frames, and every step is followed by 40 idle frames. The output
 * lists a frame's drawn texts only when they differ from the last printed frame, under a "---
 * seconds ---" header. Sounds appear as "[sound] name" lines.
 */
using System;
using System.IO;
using SpaceAdventure;
using Xunit;

namespace SpaceAdventure.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartScreenShowsTrialNoticeAndOpensTitleWithMusic()
        {
            // Guide.IsTrialMode starts true in the stubbed gamer services, so the start screen's
            // frame carries the trial notice.
            string output = Play.Run("Space\n");
            Assert.Contains("Press Start\nTrial Mode:  Saving and Loading Disabled, Missions Restricted", output);
            Assert.Contains("[sound] Opening", output);
            // The title rows are the last texts printed, because Space leaves the run on the title
            // menu.
            Assert.Contains("Start\nLoad\nExit\nCredits", Play.LastFrame(output));
        }

        [Fact]
        public void TitleStartPicksDifficultyAndOpensHub()
        {
            Main game;
            // The first Enter takes Start on the title and the second takes the top difficulty
            // row, Rookie.
            string output = Play.Run("Space\nEnter\nEnter\n", out game);
            Assert.Contains("Rookie\nPilot\nLancer", output);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
            Assert.Equal(Main.Difficulty.Rookie, Main.currentDifficulty);
            // Rookie gives Main.difficulty 3, against 1 for Lancer in the config test.
            Assert.Equal(3f, Main.difficulty);
        }

        [Fact]
        public void TitleExitEndsTheProgram()
        {
            // Had Exit not ended the run, the last steps would open the difficulty select.
            string output = Play.Run("Space\nDown\nDown\nEnter\nUp\nUp\nEnter\n");
            // Two Downs move from Start past Load to Exit, the third title row.
            Assert.DoesNotContain("Select Difficulty", output);
        }

        [Fact]
        public void TitleCreditsScrollAndSpaceReturns()
        {
            Main game;
            // Credits is the fourth title row, three Downs from Start; "30" waits half a second of
            // frames for the scroll before Space leaves it.
            string output = Play.Run("Space\n" + Play.Times("Down", 3) + "Enter\n30\nSpace\n", out game);
            Assert.Contains("Design and Programming", output);
            Assert.Equal(Main.CurrentState.Title, game.currentState);
        }

        [Fact]
        public void CreditsReturnWhenTheScrollEnds()
        {
            Main game;
            // With no key held, 1400 frames (about 23 s at 60 frames a second, plus 40 idle
            // frames) must be enough for the credits to finish and return to Title on their own.
            Play.Run("Space\n" + Play.Times("Down", 3) + "Enter\n1400\n", out game);
            Assert.Equal(Main.CurrentState.Title, game.currentState);
        }

        [Fact]
        public void HubShowsEightRowsNewMailTimeAndCredits()
        {
            string output = Play.Run(Play.ToHub);
            // "Time: 0:0:" is only the start of the clock text, so the test does not depend on the
            // exact seconds.
            Assert.Contains("MAIL -New-\nMISSIONS\nSHIP YARD\nSHOP\nCONFIG\nSYSTEM\nTITLE\nSHUTDOWN\nTime: 0:0:", Play.LastFrame(output));
            Assert.Contains("Credits: 0", Play.LastFrame(output));
        }

        [Fact]
        public void OpeningMailShowsBodyAndMarksItRead()
        {
            Main game;
            // Enter opens MAIL, the second Enter opens the first mail, and the two Escapes back
            // out to the hub rows.
            string output = Play.Run(Play.ToHub + "Enter\nEnter\nEscape\nEscape\n", out game);
            Assert.Contains("New Recruit  --New--", output);
            Assert.Contains("Welcome aboard, pilot.", output);
            Assert.True(game.mails[0].isRead);
            // The frame's first text is dropped, and the rows must then begin with a bare "MAIL",
            // with no "-New-" mark now that the only mail is read.
            Assert.StartsWith("MAIL\nMISSIONS", Play.LastFrame(output).Substring(Play.LastFrame(output).IndexOf('\n') + 1));
        }

        [Fact]
        public void ShipYardListsOwnedShipsWithDetails()
        {
            string output = Play.Run(Play.ToHub + "Down\nDown\nEnter\nEnter\n");
            Assert.Contains("Ship Yard\nCurrent Ship: Beam\nBeam", output);
            Assert.Contains("Information: Beam", output);
            Assert.Contains("Weapon: Pulse", output);
            Assert.Contains("Weapon: Missile", output);
        }

        [Fact]
        public void ShopMarksOwnedShipAndDoesNotSellItAgain()
        {
            Main game;
            // The third Enter is on the owned Beam, and the menu stays on layer 1 with one ship
            // owned.
            string output = Play.Run(Play.ToHub + Play.Times("Down", 3) + "Enter\nEnter\nEnter\n", out game);
            Assert.Contains("Beam  Owned", output);
            Assert.Contains("Information: Beam", Play.LastFrame(output));
            Assert.Equal(1, game.menu.layer);
            Assert.Single(game.ships);
        }

        [Fact]
        public void ConfigMovesScreenResizesItAndCyclesDifficulty()
        {
            string steps = Play.ToHub + Play.Times("Down", 4) + "Enter\n"
                + "Enter\nRight\nRight\nDown\nEscape\n"        // screen position
                + "Down\nEnter\nLeft\nUp\nEscape\n"            // screen size
                + "Down\nDown\nEnter\n"                        // controls: Escape put the cursor on row 0
                + "Down\nEnter\nRight\nRight\nLeft\n";         // difficulty
            string output = Play.Run(steps);
            // These are static fields, so they keep the values this run left behind.
            Assert.Equal(2, Main.screenSize.X);
            Assert.Equal(1, Main.screenSize.Y);
            Assert.Equal(799, Main.screenSize.Width);
            Assert.Equal(599, Main.screenSize.Height);
            Assert.Contains("Fire Weapon: Right Trigger", output);
            Assert.Contains("Difficulty: Lancer", output);
            Assert.Contains("Difficulty: Rookie", output);
            Assert.Equal(Main.Difficulty.Lancer, Main.currentDifficulty);
            Assert.Equal(1f, Main.difficulty);
        }

        [Fact]
        public void HubTitleRowStartsANewGameAndShutdownEnds()
        {
            Main game;
            // Reading the mail first shows that returning to the title resets it to unread.
            string output = Play.Run(Play.ToHub + "Enter\nEnter\nEscape\nEscape\n" + Play.Times("Down", 6) + "Enter\n", out game);
            Assert.Equal(Main.CurrentState.Title, game.currentState);
            Assert.False(game.mails[0].isRead);
            // Opening plays once at the first title and once more after the TITLE row.
            Assert.Equal(2, output.Split("[sound] Opening").Length - 1);

            // Had Shutdown not ended the run, TITLE would play the title music.
            output = Play.Run(Play.ToHub + Play.Times("Down", 7) + "Enter\nUp\nEnter\n");
            Assert.Equal(1, output.Split("[sound] Opening").Length - 1);
        }
    }
}
