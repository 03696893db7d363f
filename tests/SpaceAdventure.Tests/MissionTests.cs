/*
 * Plays missions through chained step scripts from Play (ToHub, Launch(row) and one script per
 * mission) and checks what each outcome leaves in the game's fields and printed frames. The
 * outcomes covered are the mission list, briefing, rewards, unlocks, shop purchase, pause, game
 * over and both endings. FirstThree and Campaign build longer runs by chaining these scripts. One
 * test skips the game loop: it builds a Map by hand and calls its Update once to check bullet
 * hits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceAdventure;
using Xunit;

namespace SpaceAdventure.Tests
{
    public class MissionTests
    {
        // Training Zone, Pirate Clean Up and Last Paycheck completed, each paid with Enter.
        static readonly string FirstThree = Play.ToHub
            + Play.Launch(0) + Play.TrainingZone + "Enter\n"
            + Play.Launch(1) + Play.PirateCleanUp + "Enter\n"
            + Play.Launch(2) + Play.LastPaycheck + "Enter\n";

        /// <summary>
        /// Mission names in list order, so that the unlocked list can be compared as a whole.
        /// </summary>
        static List<string> Names(List<Mission> missions)
        {
            List<string> names = new List<string>();
            foreach (Mission m in missions)
                names.Add(m.name);
            return names;
        }

        [Fact]
        public void MissionListShowsRewardAndBriefingThenLaunchesWithSelectedShip()
        {
            Main game;
            string output = Play.Run(Play.ToHub + "Down\nEnter\nEnter\nEnter\n", out game);
            // A first play of Training Zone offers the full 500 and is marked Incomplete.
            Assert.Contains("Training Zone\nReward: 500\nIncomplete", output);
            Assert.Contains("Mission Briefing: Training Zone\nObjective: Reach The Waypoints\nDifficulty: 1\nCurrent Ship: Beam", output);
            Assert.Contains("[sound] Training", output);
            Assert.Equal(Main.CurrentState.Mission, game.currentState);
            Assert.Equal("Beam", game.player.name);
            Assert.Contains("Time: 0:0\nPoints: 0\nReach The Waypoints", output);
        }

        [Fact]
        public void MissionPlayFliesTurnsFiresSwitchesAndPicksUp()
        {
            Main game;
            string output = Play.Run(Play.ToHub + Play.Launch(0) + Play.TrainingZone, out game);
            // Debris ahead, the drone, and the debris that only a right turn brings into the line.
            Assert.Equal(60, game.map.score);
            Assert.Contains("Points: 60", output);
            Assert.Contains("\n50\n", output);
            Assert.Contains("Missile\nTime:", output);
            // Weapon index 1 is the missile; the run ends with it selected.
            Assert.Equal(1, game.player.selectedWeapon);
            // The ammo powerup refilled the missile fired before it.
            Assert.Empty(game.map.powerups);
            Assert.Equal(game.player.weapons[1].maxAmmo, game.player.weapons[1].ammo);
            Assert.Empty(game.map.objectives);
            Assert.Empty(game.map.enemyShips);
        }

        [Fact]
        public void BulletsOnWhatTheFirstDestroyedScoreNothingAndTheTargetFollowsItsShip()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Texture2D tex = new Texture2D(16, 16, new Color[256]);
            Map map = new Map("TrainingZone");
            map.size = new Vector2(3200, 3200);
            Ship player = new Ship("Beam");
            Debris debris = new Debris(map, new Vector2(500, 500));
            debris.tex = tex;
            // With armour 1, one bullet is enough to destroy the debris, so the second bullet on
            // the same spot must score nothing.
            debris.armor = 1;
            map.debris.Add(debris);
            EnemyShip first = new EnemyShip("Drone", new Vector2(2000, 2000));
            EnemyShip second = new EnemyShip("Drone", new Vector2(2500, 2500));
            foreach (EnemyShip e in new EnemyShip[] { first, second })
            {
                e.tex = tex;
                e.shields = 0;
                // No shields and a long regeneration timer leave armour as the only thing the
                // bullets hit.
                e.shieldRegenTimer = 10000;
                map.enemyShips.Add(e);
            }
            // The first drone also falls to one bullet; the second keeps its own armour and takes
            // the fifth bullet.
            first.armor = 1;
            // Two bullets land on the debris and two on the first drone in the same update.
            foreach (Vector2 at in new Vector2[] { debris.pos, debris.pos, first.pos, first.pos, second.pos })
            {
                Bullet bullet = new Bullet();
                // An 8 by 8 box centred on the target's position: for debris at (500, 500) it
                // spans 496 to 504 on each axis.
                bullet.collision = new Rectangle((int)at.X - 4, (int)at.Y - 4, 8, 8);
                player.weapons[0].bullets.Add(bullet);
            }
            // One update of 16 ms handles all five bullets together.
            map.Update(new GameTime(TimeSpan.FromMilliseconds(16)), player, new TEA.Sound());
            Assert.Equal(debris.pointReward + first.pointReward, map.score);
            Assert.True(player.hasTarget);
            // If the destroyed first drone leaves enemyShips, the second moves from index 1 to 0,
            // and target must follow it there.
            Assert.Same(second, map.enemyShips[player.target]);
        }

        [Fact]
        public void CompletingPaysUnlocksAndReplayPaysHalf()
        {
            Main game;
            string output = Play.Run(Play.ToHub + Play.Launch(0) + Play.TrainingZone + "Enter\n"
                                     + Play.Launch(0) + Play.TrainingZone + "Enter\n", out game);
            // The 500 reward plus the 60 points earned on this script make the 560 total.
            Assert.Contains("Mission Complete!\nCredits Awarded: 500\nPoints Earned: 60\nTotal Credits Earned: 560", output);
            Assert.Contains("Training Zone\nReward: 250\nVR Sim\nPirate Clean Up\nReward: 500\nIncomplete\nLast Paycheck", output);
            Assert.Contains("Credits Awarded: 250", output);
            // The replay adds 310, the halved award of 250 plus the same 60 points, so credits
            // reach 870.
            Assert.Equal(560 + 310, game.system.credits);
            Assert.Equal(new List<string> { "Training Zone", "Pirate Clean Up", "Last Paycheck" }, Names(game.missions));
            Assert.Equal("Initiation", game.mails[1].name);
            Assert.Equal(2, game.mails.Count);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
        }

        [Fact]
        public void EachObjectiveTypeCompletesAndTrialStopsUnlocks()
        {
            Main game;
            // Waypoints, kills and points, then the survive mission "Urgent Request".
            Play.Run(FirstThree + Play.Launch(4) + Play.Survive + "Enter\n", out game);
            // Urgent Request sits at row 4 after the three earlier missions and Remote Recon,
            // which is why Launch(4) reaches it.
            Assert.Equal(new List<string> { "Training Zone", "Pirate Clean Up", "Last Paycheck", "Remote Recon", "Urgent Request" },
                         Names(game.missions));
            Assert.True(game.missions[4].isVr);
            // Each number is the total paid for one run: FirstThree's three missions, then Urgent
            // Request.
            Assert.Equal(560 + 600 + 410 + 700, game.system.credits);
            Assert.Equal("TearDrop", game.storeShips[1].name);
            // In trial no mail or mission follows Urgent Request.
            Assert.Equal(2 + 1, game.mails.Count);
        }

        [Fact]
        public void BuyingNeedsCreditsThenTheShipFlies()
        {
            Main game;
            // Three Downs open the shop, one Down moves to TearDrop, the Enters try to buy it, and
            // the Escapes return to the hub rows.
            string shop = "Down\nDown\nDown\nEnter\nDown\nEnter\nEnter\nEnter\nEscape\nEscape\nEscape\n";
            string tooPoor = Play.ToHub
                + Play.Launch(0) + Play.TrainingZone + "Enter\n"
                + Play.Launch(1) + Play.PirateCleanUp + "Enter\n" + shop;
            string output = Play.Run(tooPoor, out game);
            Assert.Contains("TearDrop  Price: 1500", output);
            // After Training Zone (560) and Pirate Clean Up (600) the player holds 1160, short of
            // the 1500 price.
            Assert.Contains("Not Enough Credits", output);
            Assert.Single(game.ships);

            // Last Paycheck pays enough; buy, pick it in the ship yard and fly it.
            output = Play.Run(tooPoor + Play.Launch(2) + Play.LastPaycheck + "Enter\n" + shop
                              + "Down\nDown\nEnter\nDown\nEnter\nEnter\nEscape\n"
                              + Play.Launch(4) + "Space\n", out game);
            Assert.Contains("Buy This Ship?", output);
            Assert.Contains("TearDrop  Owned", output);
            // Last Paycheck brings the total to 1570; buying TearDrop for 1500 leaves 70.
            Assert.Equal(1570 - 1500, game.system.credits);
            // The steps after the shop open the ship yard and select TearDrop, so the next launch
            // flies it.
            Assert.Equal("TearDrop", game.system.selectedShip);
            Assert.Equal("TearDrop", game.player.name);
            // One pull of the twin cannon spends two shots.
            Assert.Equal(game.player.weapons[0].maxAmmo - 2, game.player.weapons[0].ammo);
        }

        [Fact]
        public void PauseResumesOrSelfDestructs()
        {
            Main game;
            // Start on the pad pauses the mission, and Escape resumes it in the Mission state.
            string output = Play.Run(Play.ToHub + Play.Launch(0) + "Pad.Start\nEscape\n", out game);
            Assert.Contains("--Game Paused--\nPress Both ThumbSticks To Self Destruct", output);
            Assert.Equal(Main.CurrentState.Mission, game.currentState);

            // Delete, pressed while paused, self-destructs the ship and leads to GameOver.
            output = Play.Run(Play.ToHub + Play.Launch(0) + "Pad.Start\nDelete\n", out game);
            Assert.Equal(Main.CurrentState.GameOver, game.currentState);
            Assert.Contains("Game Over\nPress Start To Continue\nPress Back To Goto Title", Play.LastFrame(output));
        }

        [Fact]
        public void LosingArmourEndsInGameOverThenContinueOrTitle()
        {
            Main game;
            // Left alone, the drone's shots wear down shields and then armour.
            string lost = Play.ToHub + Play.Launch(0) + "6000\n";
            // "6000" holds nothing for 6000 frames, 100 seconds of play. Enter on the game-over
            // screen then goes back to the menu without paying, leaving the mission inactive.
            string output = Play.Run(lost + "Enter\n", out game);
            Assert.Contains("Game Over", output);
            Assert.Equal(0, game.player.armor);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
            Assert.False(game.missions[0].isActive);
            Assert.Equal(0, game.system.credits);

            output = Play.Run(lost + "Escape\n", out game);
            // Escape goes to the title instead, where Opening plays a second time.
            Assert.Equal(Main.CurrentState.Title, game.currentState);
            Assert.Equal(2, output.Split("[sound] Opening").Length - 1);
        }
    
        // Paid: every mission from Training Zone to Savior, as each unlocks the next, then an ending.
        static string Campaign(int endingRow)
        {
            // List rows of the missions in play order; the last entry picks the ending at row 21
            // or 22.
            int[] rows = { 0, 1, 4, 5, 8, 9, 11, 12, 13, 14, 16, 17, 19, 20, endingRow };
            string steps = Play.ToHub;
            foreach (int row in rows)
            {
                // All rows but 0 and 1 are played with Play.Survive's steps.
                string play = Play.Survive;
                if (row == 0)
                    play = Play.TrainingZone;
                if (row == 1)
                    play = Play.PirateCleanUp;
                steps += Play.Launch(row) + play + "Enter\n";
            }
            return steps;
        }

        // Finishing the ending on endingRow leaves it at row 21, drops the other and rolls the credits.
        static void AssertEnding(int endingRow, string ending, string dropped, string mail)
        {
            Main game;
            // "30" lets the ending credits scroll for half a second, and Space leaves them for the
            // menu.
            string output = Play.Run(Campaign(endingRow) + "30\nSpace\n", out game, true);
            Assert.Contains("Design and Programming", output);
            Assert.Equal(Main.CurrentState.Menu, game.currentState);
            Assert.DoesNotContain(dropped, Names(game.missions));
            Assert.Equal(ending, game.missions[21].name);
            Assert.True(game.missions[21].isVr);
            Assert.Equal(mail, game.mails[game.mails.Count - 1].name);
            Assert.Equal("OmegaMk2", game.storeShips[game.storeShips.Count - 1].name);
            Assert.Equal("Omega", game.storeShips[game.storeShips.Count - 2].name);
            // Finishing the campaign adds Omega and then OmegaMk2 as the last two of 17 store
            // ships.
            Assert.Equal(17, game.storeShips.Count);
        }

        [Fact]
        public void EachEndingDropsTheOtherUnlocksOmegaAndRollsCredits()
        {
            // Each call runs a whole campaign of its own, so the two endings are checked on
            // separate games.
            AssertEnding(21, "Nullify", "Exterminate", "Sanctuary");
            AssertEnding(22, "Exterminate", "Nullify", "The Hero");
        }
    }
}
