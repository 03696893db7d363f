/*
 * Runs the between-missions menu, where the player reads mail, picks a mission, picks or buys a
 * ship, changes screen and difficulty settings, and saves. Update polls the keyboard and gamepad
 * once per frame. It reacts only after a shared countdown reaches zero, then moves a cursor,
 * switches screens, edits globals on Main, spends credits or saves. Draw reads the same state
 * (current screen, layer and cursor array) and lays out the matching screen at fixed pixel
 * positions. UpdateTimer builds the playtime shown on the hub and stored in saves. Update and Draw
 * both index the lists passed to them with pos[0].Y, so they must be given the same lists in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace SpaceAdventure
{
    /// <summary>
    /// All menu state is held in public fields, so other code can read or set the screen, layer and
    /// cursor directly. Update and the constructor write these fields; Draw only reads them.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Screens of the menu. On confirm, the Hub cursor row maps to a screen: 0 Mail, 1
        /// MissionSelect, 2 ShipSelect, 3 BuyShip, 4 Config, 5 System.
        /// </summary>
        public enum CurrentState
        {
            Hub,
            Mail,
            MissionSelect,
            ShipSelect,
            BuyShip,
            System,
            Config,
            Exit
        }

        /// <summary>
        /// Depth inside the current screen, also used as the index into pos: 0 is the list, 1 the
        /// detail or edit view, and 2 is reached only in BuyShip, for the purchase prompt.
        /// </summary>
        public int layer;
        /// <summary>
        /// One cursor per layer; only Y is ever used. pos[0] keeps the list selection while a
        /// deeper layer is open, which is why detail views, purchases and ship selection index
        /// their lists with pos[0].Y instead of pos[layer].Y. The Hub cursor and every screen's
        /// list cursor share pos[0].
        /// </summary>
        public Vector2[] pos = new Vector2[4];
        /// <summary>
        /// Milliseconds left before input is accepted again. Every handled input reloads it. This
        /// makes held keys repeat at a fixed rate, and the timer == 0 tests inside Update stop one
        /// press from running several branches in the same frame.
        /// </summary>
        public int timer;
        /// <summary>
        /// Delay after confirm or cancel, 300 ms. It is longer than moveDelay, so a held A or B
        /// does not race through several screens.
        /// </summary>
        public int clickDelay;
        /// <summary>
        /// Delay after a cursor or value step, 150 ms, so a held direction steps about six or seven
        /// times per second.
        /// </summary>
        public int moveDelay;
        public int gameTimer;
        /// <summary>
        /// Despite their names, these three counters all hold milliseconds; UpdateTimer fills them
        /// and Draw divides them into hours, minutes and seconds.
        /// </summary>
        public int hours_played;
        public int minutes_played;
        public int seconds_played;
        /// <summary>
        /// Screen currently shown and handled; Update changes it on confirm and cancel.
        /// </summary>
        public CurrentState currentState;
        /// <summary>
        /// Set when the last save to a slot failed, so the System screen tells the player.
        /// </summary>
        public bool saveFailed;

        /// <summary>
        /// Starts on the Hub with the timer at 300 ms, so a key still held when the menu appears is
        /// ignored briefly; layer and every cursor start at zero by default.
        /// </summary>
        public Menu()
        {
            currentState = CurrentState.Hub;
            timer = 300;
            clickDelay = 300;
            moveDelay = 150;
        }

        /// <summary>
        /// Each direction and button is tested in a fixed order: Up, Down, Left, Right, Cancel,
        /// Confirm. All of them run in one frame if held together, because only the outer timer
        /// check gates them. Each handled input reloads the timer and plays a sound.
        /// </summary>
        public void Update(GameTime gametime, PlayerIndex pIndex, List<Mission> missions, Menu menu, ref StorageContainer container, StarCross.StorageDeviceManager deviceManager, System system, List<Ship> ships, List<Mail> mails, List<Ship> storeShips, TEA.Sound sound)
        {
            var keyState = Keyboard.GetState();
            var gamepadState = GamePad.GetState(pIndex);

            // Subtracts the frame's milliseconds and clamps at zero so the equality tests below
            // can fire. Example: after a 150 ms move at 16 ms per frame, ten frames take it to
            // -10, which is clamped to 0.
            timer -= gametime.ElapsedGameTime.Milliseconds;
            if (timer <= 0)
            {
                timer = 0;
            }
            if (timer == 0)
            {
                // A stick pushed past half of its range counts as a digital press. Up lowers the
                // active layer's cursor, clamped at 0 on every screen.
                if (keyState.IsKeyDown(Keys.Up) || gamepadState.ThumbSticks.Left.Y > 0.50f)
                {
                    pos[layer].Y -= 1;
                    if (pos[layer].Y <= 0)
                    {
                        pos[layer].Y = 0;
                    }
                    // On the Config edit layer, Up also shifts the screen offset (option 0) or
                    // shrinks the height (option 1) by one pixel per repeat. pos[0].Y picks which
                    // option is being edited, because pos[1] has no meaning on that screen.
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 0 && Main.screenSize.Y >= 0)
                    {
                        Main.screenSize.Y -= 1;
                    }
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 1 && Main.screenSize.Height >= 300)
                    {
                        Main.screenSize.Height -= 1;
                    }
                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }
                // Down raises the cursor, then only the clamp matching currentState applies: Hub
                // stops at 7 (eight entries drawn), the list screens stop at the last index of
                // their list, and the Config option list stops at 3 (four options).
                if (keyState.IsKeyDown(Keys.Down) || gamepadState.ThumbSticks.Left.Y < -0.50f)
                {
                    pos[layer].Y += 1;

                    if (currentState == CurrentState.Hub && pos[layer].Y >= 7)
                    {
                        pos[layer].Y = 7;
                    }
                    if (currentState == CurrentState.Mail && pos[layer].Y > mails.Count - 1)
                    {
                        pos[layer].Y = mails.Count - 1;
                    }
                    if (currentState == CurrentState.MissionSelect && pos[layer].Y > missions.Count - 1)
                    {
                        pos[layer].Y = missions.Count - 1;
                    }
                    if (currentState == CurrentState.ShipSelect && pos[layer].Y > ships.Count - 1)
                    {
                        pos[layer].Y = ships.Count - 1;
                    }
                    if (currentState == CurrentState.BuyShip && pos[layer].Y > storeShips.Count - 1)
                    {
                        pos[layer].Y = storeShips.Count - 1;
                    }
                    if (currentState == CurrentState.Config && layer == 0 && pos[layer].Y > 3)
                    {
                        pos[layer].Y = 3;
                    }
                    // Mirror of the Up edits: on the edit layer, Down moves the screen offset down
                    // or grows the height by one pixel per repeat.
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 0 && Main.screenSize.Y <= 300)
                    {
                        Main.screenSize.Y += 1;
                    }
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 1 && Main.screenSize.Height <= 600)
                    {
                        Main.screenSize.Height += 1;
                    }
                    // System clamps to the slot list as it was last loaded by LoadSaveFiles.
                    if (currentState == CurrentState.System && pos[layer].Y > system.saveFiles.Count - 1)
                    {
                        pos[layer].Y = system.saveFiles.Count - 1;
                    }
                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }

                // Left and Right change values only on the Config edit layer; on every other
                // screen they just reload the timer and play the cursor sound.
                if (keyState.IsKeyDown(Keys.Left) || gamepadState.ThumbSticks.Left.X < -0.50f)
                {
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 0 && Main.screenSize.X >= 0)
                    {
                        Main.screenSize.X -= 1;
                    }
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 1 && Main.screenSize.Width >= 400)
                    {
                        Main.screenSize.Width -= 1;
                    }
                    // Difficulty cycling. Each branch needs timer == 0 and then sets the timer, so
                    // only the first matching branch runs per press. Without that, Rookie would
                    // become Lancer and then immediately match the Lancer branch and move on to
                    // Pilot. Left cycles Rookie to Lancer to Pilot to Rookie, and Main.difficulty
                    // is set to 3 for Rookie, 2 for Pilot and 1 for Lancer.
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 3)
                    {
                        if (Main.currentDifficulty == Main.Difficulty.Rookie && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Lancer;
                            Main.difficulty = 1;
                            timer = moveDelay;
                        }
                        if (Main.currentDifficulty == Main.Difficulty.Pilot && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Rookie;
                            Main.difficulty = 3;
                            timer = moveDelay;
                        }
                        if (Main.currentDifficulty == Main.Difficulty.Lancer && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Pilot;
                            Main.difficulty = 2;
                            timer = moveDelay;
                        }
                    }
                    // Overwrites whatever a branch above set, so Left always ends with moveDelay,
                    // even when nothing changed.
                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }
                // Right moves the screen offset right or widens the screen by one pixel per
                // repeat, and cycles difficulty the other way.
                if (keyState.IsKeyDown(Keys.Right) || gamepadState.ThumbSticks.Left.X > 0.50f)
                {
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 0 && Main.screenSize.X <= 400)
                    {
                        Main.screenSize.X += 1;
                    }
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 1 && Main.screenSize.Width <= 800)
                    {
                        Main.screenSize.Width += 1;
                    }
                    if (currentState == CurrentState.Config && layer == 1 && pos[0].Y == 3)
                    {
                        // Trace: from Rookie this sets Pilot and a 150 ms timer, so the Pilot
                        // branch just below is skipped in the same frame. Right cycles Rookie to
                        // Pilot to Lancer to Rookie.
                        if (Main.currentDifficulty == Main.Difficulty.Rookie && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Pilot;
                            Main.difficulty = 2;
                            timer = moveDelay;
                        }
                        if (Main.currentDifficulty == Main.Difficulty.Pilot && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Lancer;
                            Main.difficulty = 1;
                            timer = moveDelay;
                        }
                        if (Main.currentDifficulty == Main.Difficulty.Lancer && timer == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Rookie;
                            Main.difficulty = 3;
                            timer = moveDelay;
                        }
                    }
                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }
                // Cancel steps back one layer, or returns to the Hub from layer 0. The order of
                // the branches matters: for each screen the layer-0 test comes before the deeper
                // ones, so after stepping from layer 1 to 0 the return-to-Hub test has already
                // been passed and does not also fire. Config is ordered the other way round, hence
                // the timer guard on its layer-0 branch.
                if (keyState.IsKeyDown(Keys.Escape) || gamepadState.IsButtonDown(Buttons.B))
                {
                    if (currentState == CurrentState.Mail && layer == 0)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.Mail && layer == 1)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.MissionSelect && layer == 0)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.MissionSelect && layer == 1)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.ShipSelect && layer == 0)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.ShipSelect && layer == 1)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.BuyShip && layer == 0)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.BuyShip && layer == 1)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.BuyShip && layer == 2)
                    {
                        layer = 1;
                        timer = clickDelay;
                    }
                    // System has a single layer, so cancel there always goes back to the Hub.
                    if (currentState == CurrentState.System)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.Config && layer == 1)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.Config && layer == 0 && timer == 0)
                    {
                        currentState = CurrentState.Hub;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.Hub)
                    {
                        timer = clickDelay;
                    }
                    // Every cancel ends with the click delay, whatever the branches above did,
                    // including a cancel on the Hub itself.
                    timer = clickDelay;
                    // Resets the cursor of the layer that is active after the change. Stepping
                    // back from a detail view therefore returns the list selection to the first
                    // entry, and going back to the Hub puts its cursor on MAIL, because both use
                    // pos[0].
                    pos[layer] = new Vector2(0, 0);
                    sound.PlaySfx("Cursor");
                }
                // Confirm. The Hub branch sets the timer, so the timer-guarded branches below skip
                // that frame; the newly opened screen does not act on the same press.
                if (keyState.IsKeyDown(Keys.Enter) || gamepadState.IsButtonDown(Buttons.A))
                {
                    if (currentState == CurrentState.Hub)
                    {
                        if (pos[layer].Y == 0)
                        {
                            currentState = CurrentState.Mail;
                        }
                        if (pos[layer].Y == 1)
                        {
                            currentState = CurrentState.MissionSelect;
                        }
                        if (pos[layer].Y == 2)
                        {
                            currentState = CurrentState.ShipSelect;
                        }
                        if (pos[layer].Y == 3)
                        {
                            currentState = CurrentState.BuyShip;
                        }
                        if (pos[layer].Y == 4)
                        {
                            currentState = CurrentState.Config;
                        }
                        // The System screen opens only outside trial mode. The state is set and
                        // the failure flag cleared before loading, so if LoadSaveFiles throws, the
                        // catch leaves the System screen open with whatever saveFiles already
                        // holds and no stale "Save Failed" message.
                        if (pos[layer].Y == 5 && !Main.trialMode)
                        {
                            try
                            {
                                currentState = CurrentState.System;
                                saveFailed = false;
                                system.LoadSaveFiles(ref container, deviceManager);
                            }
                            catch
                            {
                                
                            }
                        }
                        timer = clickDelay;
                        // The Hub cursor and the opened screen's list cursor are the same slot, so
                        // this starts the new list at its first entry.
                        pos[layer] = new Vector2(0, 0);
                    }
                    // Opening a mail marks it read first; once every mail is read, the Hub drops
                    // its "-New-" tag.
                    if (currentState == CurrentState.Mail && layer == 0 && timer == 0)
                    {
                        mails[(int)pos[0].Y].isRead = true;
                        layer = 1;
                        timer = clickDelay;
                    }
                    // Confirm inside the mail reader closes it. The timer guard keeps it from
                    // firing in the same frame as the opening branch above.
                    if (currentState == CurrentState.Mail && layer == 1 && timer == 0)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    // Confirm on the mission list opens the briefing; no confirm branch for the
                    // briefing layer is handled in this method.
                    if (currentState == CurrentState.MissionSelect && layer == 0 && timer == 0)
                    {
                        layer = 1;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.ShipSelect && layer == 0 && timer == 0)
                    {
                        layer = 1;
                        timer = clickDelay;
                    }
                    // Confirm on a ship's information view makes that ship current, stored by
                    // name, and returns to the list.
                    if (currentState == CurrentState.ShipSelect && layer == 1 && timer == 0)
                    {
                        system.selectedShip = ships[(int)pos[0].Y].name;
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.BuyShip && layer == 0 && timer == 0)
                    {
                        layer = 1;
                        timer = clickDelay;
                    }
                    // Ownership is decided by matching names against the owned ships. Example: if
                    // storeShips[2] shares a name with any owned ship, the view stays on layer 1
                    // and no purchase prompt opens.
                    if (currentState == CurrentState.BuyShip && layer == 1 && timer == 0)
                    {
                        bool owned = false;
                        foreach (Ship ship in ships)
                        {
                            if (ship.name == storeShips[(int)pos[0].Y].name)
                            {
                                owned = true;
                            }
                        }
                        if (!owned)
                        {
                            layer = 2;
                            timer = clickDelay;
                        }
                        else
                        {
                            timer = clickDelay;
                        }
                    }
                    // The purchase goes through only when credits cover the price. It deducts the
                    // price, adds a new Ship built from the store entry's name, and returns to the
                    // list. Example: 5000 credits and a 3000 price leave 2000. With too few
                    // credits nothing changes here; Draw shows the refusal and cancel leads back.
                    if (currentState == CurrentState.BuyShip && layer == 2 && timer == 0)
                    {
                        if (system.credits >= storeShips[(int)pos[0].Y].price)
                        {
                            system.credits -= storeShips[(int)pos[0].Y].price;
                            ships.Add(new Ship(storeShips[(int)pos[0].Y].name));
                            layer = 0;
                            timer = clickDelay;
                        }
                    }
                    // Config confirm toggles between the option list and the edit layer. This test
                    // comes first, and the guard on the next one keeps a press from closing and
                    // reopening in one frame.
                    if (currentState == CurrentState.Config && layer == 1 && timer == 0)
                    {
                        layer = 0;
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.Config && layer == 0 && timer == 0)
                    {
                        // Option 2 (Controls) is display-only, so confirming it never enters the
                        // edit layer.
                        if (pos[0].Y != 2)
                        {
                            layer = 1;
                        }
                        timer = clickDelay;
                    }
                    if (currentState == CurrentState.System && timer == 0)
                    {
                        try
                        {
                            // Saves to the slot under the cursor, then reloads the slot list so
                            // the shown times and credits reflect the new save. On any failure the
                            // cursor returns to slot 0 and the screen says the save failed.
                            system.Save((int)pos[layer].Y, ref container, deviceManager, menu, missions, ships, mails, storeShips);
                            system.LoadSaveFiles(ref container, deviceManager);
                            saveFailed = false;
                            timer = clickDelay;
                        }
                        catch
                        {
                            saveFailed = true;
                            pos[layer].Y = 0;
                            timer = clickDelay;
                        }
                    }

                    // Any confirm press on screens other than Hub and MissionSelect that no branch
                    // above handled still gets the click delay; one example is BuyShip layer 2
                    // with too few credits.
                    if (currentState != CurrentState.Hub && currentState != CurrentState.MissionSelect && timer == 0)
                    {
                        timer = clickDelay;
                    }
                    // The decision sound plays on every confirm press, whether or not anything
                    // changed.
                    sound.PlaySfx("Decision");
                }
            }
        }

        /// <summary>
        /// Adds the frame's milliseconds to three counters independently. Each holds total playtime
        /// modulo its own unit, so Draw gets each field by a single division: seconds_played wraps
        /// past 60000 ms, minutes_played past 3600000 ms, and hours_played never wraps. Example:
        /// after 125000 ms, seconds_played is 5000 (shown as 5), minutes_played is 125000 (2), and
        /// hours_played is 125000 (0), giving "0:2:5". Update does not call this method, so
        /// playtime advances only while something else calls it.
        /// </summary>
        public void UpdateTimer(GameTime gametime)
        {
            seconds_played += gametime.ElapsedGameTime.Milliseconds;
            if (seconds_played > 60000)
            {
                seconds_played -= 60000;
            }
            minutes_played += gametime.ElapsedGameTime.Milliseconds;
            if (minutes_played > (3600000))
            {
                minutes_played -= 3600000;
            }
            hours_played += gametime.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Draws the 800 by 600 window backdrop first, then the single layout that matches
        /// currentState. Nothing here changes menu state.
        /// </summary>
        public void Draw(SpriteBatch batch, System system, Font font, List<Mission> missions, List<Ship> ships, List<Mail> mails, List<Ship> storeShips)
        {
            batch.Draw(system.windowTex, new Rectangle(0, 0, 800, 600), Color.White);
            if (currentState == CurrentState.Hub)
            {
                // The Hub labels MAIL "-New-" when at least one mail is unread.
                bool newMail = false;
                foreach (Mail mail in mails)
                {
                    if (!mail.isRead)
                    {
                        newMail = true;
                    }
                }
                if (!newMail)
                {
                    font.Draw(batch, font.large, "MAIL", new Vector2(32, 32));
                }
                if (newMail)
                {
                    font.Draw(batch, font.large, "MAIL -New-", new Vector2(32, 32));
                }
                font.Draw(batch, font.large, "MISSIONS", new Vector2(32, 64));
                font.Draw(batch, font.large, "SHIP YARD", new Vector2(32, 96));
                font.Draw(batch, font.large, "SHOP", new Vector2(32, 128));
                font.Draw(batch, font.large, "CONFIG", new Vector2(32, 160));
                font.Draw(batch, font.large, "SYSTEM", new Vector2(32, 192));
                font.Draw(batch, font.large, "TITLE", new Vector2(32, 224));
                font.Draw(batch, font.large, "SHUTDOWN", new Vector2(32, 256));
                // Cursor top is 32 + 32 * row + 4. Example: row 2 gives 100, which covers "SHIP
                // YARD" drawn at 96.
                system.DrawCursor(batch, new Rectangle(28, 32 + (32 * (int)pos[layer].Y) + 4, 192, 32));
                // Fields are not zero-padded: 65 seconds of play shows as "0:1:5".
                font.Draw(batch, font.large, "Time: " + hours_played / (3600000) + ":" + minutes_played / (60000) + ":" + seconds_played / 1000, new Vector2(512, 64));
                font.Draw(batch, font.large, "Credits: " + system.credits, new Vector2(64, 512));
            }
            if (currentState == CurrentState.Mail)
            {
                if (layer == 0)
                {
                    int z = 0;
                    int currentPage = 0;
                    // Paging of 11 rows: the thresholds 10, 21 and 32 put indices 11p to 11p + 10
                    // on page p, and anything above 32 stays on the fourth page. Example: cursor
                    // 15 gives page 1, first index 11, row 4, drawn at y 96 + 128 = 224.
                    if (pos[0].Y > 10)
                    {
                        currentPage = 1;
                    }
                    if (pos[0].Y > 21)
                    {
                        currentPage = 2;
                    }
                    if (pos[0].Y > 32)
                    {
                        currentPage = 3;
                    }
                    int min = 11 * currentPage;
                    for (z = min; z <= min + 10; z++)
                    {
                        // The count test stops the loop at the end of a short last page.
                        if (missions != null && z < mails.Count)
                        {
                            if (mails[z].isRead)
                            {
                                font.Draw(batch, font.medium, mails[z].name, new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                            }
                            if (!mails[z].isRead)
                            {
                                font.Draw(batch, font.medium, mails[z].name + "  --New--", new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                            }
                        }
                    }

                    // Page count is (count - 1) / 11 + 1 in integer maths: 11 mails give 1 page,
                    // 12 give 2.
                    font.Draw(batch, font.medium, "Page: " + (currentPage + 1) + " of " + ((mails.Count - 1) / 11 + 1), new Vector2(96, 480));
                    // Cursor row is taken relative to the page start, with the same formula as the
                    // entries, so it lines up with the selected item.
                    system.DrawCursor(batch, new Rectangle(96, 96 + 32 * ((int)pos[layer].Y - 11 * currentPage), 544, 32));
                }
                if (layer == 1)
                {
                    // The reader view hands drawing to the selected mail itself, chosen by the
                    // list cursor in pos[0].
                    mails[(int)pos[0].Y].Draw(batch,font);
                }
            }
            if (currentState == CurrentState.MissionSelect)
            {
                if (layer == 0)
                {
                    int z = 0;
                    int currentPage = 0;
                    if (pos[0].Y > 10)
                    {
                        currentPage = 1;
                    }
                    if (pos[0].Y > 21)
                    {
                        currentPage = 2;
                    }
                    if (pos[0].Y > 32)
                    {
                        currentPage = 3;
                    }
                    int min = 11 * currentPage;
                    for (z = min; z <= min + 10; z++)
                    {
                        if (missions != null && z < missions.Count)
                        {
                            font.Draw(batch, font.medium, missions[z].name, new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                            // VR simulations show half the reward by integer division (1501 shows
                            // 750); other missions are labelled "Incomplete".
                            if (!missions[z].isVr)
                            {
                                font.Draw(batch, font.medium, "Reward: " + missions[z].rewardCredits, new Vector2(320, 96 + (32 * (z - 11 * currentPage))));
                                font.Draw(batch, font.medium, "Incomplete", new Vector2(480, 96 + (32 * (z - 11 * currentPage))));
                            }
                            else
                            {
                                font.Draw(batch, font.medium, "Reward: " + missions[z].rewardCredits / 2, new Vector2(320, 96 + (32 * (z - 11 * currentPage))));
                                font.Draw(batch, font.medium, "VR Sim", new Vector2(480, 96 + (32 * (z - 11 * currentPage))));
                            }
                        }
                    }

                    // Same page count formula as the mail list, applied to the missions.
                    font.Draw(batch, font.medium, "Page: " + (currentPage + 1) + " of " + ((missions.Count - 1) / 11 + 1), new Vector2(96, 480));
                    system.DrawCursor(batch, new Rectangle(96, 96 + 32*((int)pos[layer].Y - 11*currentPage), 544, 32));
                }
                if (layer == 1)
                {
                    // The briefing shows the mission picked on the list, plus the ship set in Ship
                    // Yard; briefing lines follow 32 px apart from y 320.
                    font.Draw(batch, font.large, "Mission Briefing: " + missions[(int)pos[0].Y].name, new Vector2(64, 64));
                    font.Draw(batch, font.medium, "Objective: " + missions[(int)pos[0].Y].objective, new Vector2(96, 128));
                    font.Draw(batch, font.medium, "Difficulty: " + missions[(int)pos[0].Y].difficulty, new Vector2(96, 160));
                    font.Draw(batch, font.medium, "Current Ship: " + system.selectedShip, new Vector2(96, 224));
                    font.Draw(batch, font.large, "Briefing...", new Vector2(64, 288));
                    int z = 0;
                    foreach (string description in missions[(int)pos[0].Y].briefing)
                    {
                        font.Draw(batch, font.medium, description, new Vector2(96, 320 + 32 * z));
                        z++;
                    }
                }

                
            }
            if (currentState == CurrentState.ShipSelect)
            {
                font.Draw(batch, font.large, "Ship Yard", new Vector2(32, 32));
                if (layer == 0)
                {
                    // The current ship name here is the one stored when a ship is confirmed on the
                    // information view.
                    font.Draw(batch, font.large, "Current Ship: " + system.selectedShip, new Vector2(288, 32));
                    
                    int z = 0;
                    int currentPage = 0;
                    if (pos[0].Y > 10)
                    {
                        currentPage = 1;
                    }
                    if (pos[0].Y > 21)
                    {
                        currentPage = 2;
                    }
                    if (pos[0].Y > 32)
                    {
                        currentPage = 3;
                    }
                    int min = 11 * currentPage;
                    for (z = min; z <= min + 10; z++)
                    {
                        if (missions != null && z < ships.Count)
                        {
                            font.Draw(batch, font.medium, ships[z].name, new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                        }
                    }

                    font.Draw(batch, font.medium, "Page: " + (currentPage + 1) + " of " + ((ships.Count - 1) / 11 + 1), new Vector2(96, 480));
                    system.DrawCursor(batch, new Rectangle(96, 96 + 32 * ((int)pos[layer].Y - 11 * currentPage), 320, 32));
                }
                if (layer == 1)
                {
                    font.Draw(batch, font.large, "Information: " + ships[(int)pos[0].Y].name, new Vector2(64, 96));
                    font.Draw(batch, font.medium, "Armor: " + ships[(int)pos[0].Y].maxArmor, new Vector2(96, 144));
                    font.Draw(batch, font.medium, "Shields: " + ships[(int)pos[0].Y].maxShields, new Vector2(96, 176));
                    // Shield regen is shown as shieldRegen / shieldRegenRate * 1000, truncated;
                    // for example, 5 over 250 shows 20. The float casts keep the division from
                    // truncating to zero when both values are integers.
                    font.Draw(batch, font.medium, "Shield-Regen: " + (int)((float)ships[(int)pos[0].Y].shieldRegen / (float)ships[(int)pos[0].Y].shieldRegenRate * 1000), new Vector2(96, 208));
                    font.Draw(batch, font.medium, "Thrust: " + (int)ships[(int)pos[0].Y].maxSpeed, new Vector2(96, 240));
                    // Acceleration is shown times 100 and truncated; 0.25 shows 25.
                    font.Draw(batch, font.medium, "Accel: " + (int)(ships[(int)pos[0].Y].accel * 100), new Vector2(96, 272));
                    // One column per weapon, 192 px apart from x 352, so a second weapon starts at
                    // 544.
                    for (int z = 0; z < ships[(int)pos[0].Y].weapons.Count; z++)
                    {
                        font.Draw(batch, font.medium, "Weapon: " + ships[(int)pos[0].Y].weapons[z].name, new Vector2(352 + (192 * z), 144));
                        font.Draw(batch, font.medium, "Armor-Atk: " + ships[(int)pos[0].Y].weapons[z].armorAttack + " x" + ships[(int)pos[0].Y].weapons[z].numShots, new Vector2(352 + (192 * z), 176));
                        font.Draw(batch, font.medium, "Shield-Atk: " + ships[(int)pos[0].Y].weapons[z].shieldAttack + " x" + ships[(int)pos[0].Y].weapons[z].numShots, new Vector2(352 + (192 * z), 208));
                        font.Draw(batch, font.medium, "Fire-Delay: " + ships[(int)pos[0].Y].weapons[z].coolDown, new Vector2(352 + (192 * z), 240));
                        font.Draw(batch, font.medium, "Ammo: " + ships[(int)pos[0].Y].weapons[z].ammo, new Vector2(352 + (192 * z), 272));
                    }
                    font.Draw(batch, font.large, "Notes...", new Vector2(64, 320));
                    int i = 0;
                    // The foreach only counts lines; each line is fetched by i, which advances in
                    // step with it.
                    foreach (string description in ships[(int)pos[0].Y].descriptions)
                    {
                        font.Draw(batch, font.medium, ships[(int)pos[0].Y].descriptions[i], new Vector2(96, 384 + 32 * i));
                        i++;
                    }
                }

            }
           
            // The shop uses the same 11-row paging as the other lists, with "Owned" in place of
            // the price for ships already held.
            if (currentState == CurrentState.BuyShip)
            {
                font.Draw(batch, font.large, "Lancer Shop", new Vector2(32, 32));
                if (layer == 0)
                {
                    font.Draw(batch, font.large, "Credits: " + system.credits, new Vector2(288, 32));
                    int z = 0;
                    int currentPage = 0;
                    if (pos[0].Y > 10)
                    {
                        currentPage = 1;
                    }
                    if (pos[0].Y > 21)
                    {
                        currentPage = 2;
                    }
                    if (pos[0].Y > 32)
                    {
                        currentPage = 3;
                    }
                    int min = 11 * currentPage;
                    for (z = min; z <= min + 10; z++)
                    {
                        if (missions != null && z < storeShips.Count)
                        {
                            // Same name-matching ownership test as the one Update uses before
                            // opening the purchase prompt.
                            bool owned = false;
                            foreach (Ship ship in ships)
                            {
                                if (ship.name == storeShips[z].name)
                                {
                                    owned = true;
                                }
                            }
                            if (!owned)
                            {
                                font.Draw(batch, font.medium, storeShips[z].name + "  Price: " + storeShips[z].price, new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                            }
                            if (owned)
                            {
                                font.Draw(batch, font.medium, storeShips[z].name + "  Owned", new Vector2(96, 96 + (32 * (z - 11 * currentPage))));
                            }
                        }
                    }

                    font.Draw(batch, font.medium, "Page: " + (currentPage + 1) + " of " + ((storeShips.Count - 1) / 11 + 1), new Vector2(96, 480));
                    system.DrawCursor(batch, new Rectangle(96, 96 + 32 * ((int)pos[layer].Y - 11 * currentPage), 320, 32));
                }
                // Layers 1 and 2 share the information view; layer 2 draws its prompt over it.
                if (layer == 1 || layer==2)
                {
                    font.Draw(batch, font.large, "Information: " + storeShips[(int)pos[0].Y].name, new Vector2(64, 96));
                    font.Draw(batch, font.medium, "Armor: " + storeShips[(int)pos[0].Y].maxArmor, new Vector2(96, 144));
                    font.Draw(batch, font.medium, "Shields: " + storeShips[(int)pos[0].Y].maxShields, new Vector2(96, 176));
                    font.Draw(batch, font.medium, "Shield-Regen: " + (int)((float)storeShips[(int)pos[0].Y].shieldRegen / (float)storeShips[(int)pos[0].Y].shieldRegenRate * 1000), new Vector2(96, 208));
                    font.Draw(batch, font.medium, "Thrust: " + (int)storeShips[(int)pos[0].Y].maxSpeed, new Vector2(96, 240));
                    font.Draw(batch, font.medium, "Accel: " + (int)(storeShips[(int)pos[0].Y].accel * 100), new Vector2(96, 272));
                    for (int z = 0; z < storeShips[(int)pos[0].Y].weapons.Count; z++)
                    {
                        font.Draw(batch, font.medium, "Weapon: " + storeShips[(int)pos[0].Y].weapons[z].name, new Vector2(352 + (192 * z), 144));
                        font.Draw(batch, font.medium, "Armor-Atk: " + storeShips[(int)pos[0].Y].weapons[z].armorAttack + " x" + storeShips[(int)pos[0].Y].weapons[z].numShots, new Vector2(352 + (192 * z), 176));
                        font.Draw(batch, font.medium, "Shield-Atk: " + storeShips[(int)pos[0].Y].weapons[z].shieldAttack + " x" + storeShips[(int)pos[0].Y].weapons[z].numShots, new Vector2(352 + (192 * z), 208));
                        font.Draw(batch, font.medium, "Fire-Delay: " + storeShips[(int)pos[0].Y].weapons[z].coolDown, new Vector2(352 + (192 * z), 240));
                        font.Draw(batch, font.medium, "Ammo: " + storeShips[(int)pos[0].Y].weapons[z].ammo, new Vector2(352 + (192 * z), 272));
                    }
                    font.Draw(batch, font.large, "Notes...", new Vector2(64, 320));
                    int i = 0;
                    foreach (string description in storeShips[(int)pos[0].Y].descriptions)
                    {
                        font.Draw(batch, font.medium, storeShips[(int)pos[0].Y].descriptions[i], new Vector2(96, 384 + 32*i));
                        i++;
                    }
                }
                if (layer == 2)
                {
                    // Uses the same credit comparison as the purchase in Update, so "Buy This
                    // Ship?" appears exactly when confirming would buy the ship.
                    if (system.credits >= storeShips[(int) pos[0].Y].price)
                    {
                        font.Draw(batch, font.xLarge, "Buy This Ship?", new Vector2(224, 320));
                    }
                    else
                    {
                        font.Draw(batch, font.xLarge, "Not Enough Credits", new Vector2(224, 320));
                    }
                }
            }
            // The option list cursor pos[0].Y picks which single option page is drawn, and the
            // hint text shows whether the edit layer is active.
            if (currentState == CurrentState.Config)
            {
                if (pos[0].Y == 0)
                {
                    font.Draw(batch, font.xLarge, "Screen Pos", new Vector2(64,64));
                    if (layer == 0)
                    {
                        font.Draw(batch, font.medium, "Press A", new Vector2(128, 288));
                    }
                    if (layer == 1)
                    {
                        font.Draw(batch, font.medium, "Use Thumbstick", new Vector2(128, 288));
                    }
                }
                if (pos[0].Y == 1)
                {
                    font.Draw(batch, font.xLarge, "Screen Size", new Vector2(64, 64));
                    if (layer == 0)
                    {
                        font.Draw(batch, font.medium, "Press A", new Vector2(128, 288));
                    }
                    if (layer == 1)
                    {
                        font.Draw(batch, font.medium, "Use Thumbstick", new Vector2(128, 288));
                    }
                }
                if (pos[0].Y == 2)
                {
                    font.Draw(batch, font.xLarge, "Controls", new Vector2(64, 64));
                    font.Draw(batch, font.medium, "Thrust: Left ThumbStick", new Vector2(96, 128));
                    font.Draw(batch, font.medium, "Turn Ship: Right Thumbstick", new Vector2(96, 160));
                    font.Draw(batch, font.medium, "Fire Weapon: Right Trigger", new Vector2(96, 192));
                    font.Draw(batch, font.medium, "Pause Mission: Start", new Vector2(96, 224));
                    font.Draw(batch, font.medium, "General OK: A", new Vector2(96, 256));
                    font.Draw(batch, font.medium, "General Continue: Start", new Vector2(96, 288));
                    font.Draw(batch, font.medium, "General Cancel: B", new Vector2(96, 320));
                }
                if (pos[0].Y == 3)
                {
                    font.Draw(batch, font.xLarge, "Difficulty: " + Main.currentDifficulty, new Vector2(64, 64));
                    if (layer == 0)
                    {
                        font.Draw(batch, font.medium, "Press A", new Vector2(128, 288));
                    }
                    if (layer == 1)
                    {
                        font.Draw(batch, font.medium, "Use Thumbstick", new Vector2(128, 288));
                    }
                }
                
                // Shows the option number counting from 1, out of the four options Down allows.
                font.Draw(batch, font.medium, "Option " + (pos[0].Y + 1) + " of 4", new Vector2(96, 480));

                
            }
            // Save slots use 8 per page with 64 px rows (two text lines each), with thresholds 7,
            // 15 and 23. Example: cursor 9 gives page 1, first slot 8, row 1, drawn at y 128.
            if (currentState == CurrentState.System)
            {
                int z = 0;
                int currentPage=0;
                if(pos[layer].Y>7)
                {
                    currentPage = 1;
                }
                if(pos[layer].Y>15)
                {
                    currentPage = 2;
                }
                if(pos[layer].Y>23)
                {
                    currentPage = 3;
                }
                int min = 8 * currentPage;
                for (z = min; z <= min+7; z++)
                {
                    if (z < system.saveFiles.Count)
                    {
                        // A slot with gametime 0 is shown as "--EMPTY--"; any other slot shows its
                        // playtime, in the hub's format, and its credits.
                        if (system.saveFiles[z].gametime != 0)
                        {
                            font.Draw(batch, font.medium, "Time: " + system.saveFiles[z].hours_played / (3600000) + ":" + system.saveFiles[z].minutes_played / (60000) + ":" + system.saveFiles[z].seconds_played / 1000, new Vector2(64, 64 + 64 * (z - 8 * currentPage)));
                            font.Draw(batch, font.medium, "Credits: " + system.saveFiles[z].credits, new Vector2(64, 96 + 64 * (z - 8 * currentPage)));
                        }
                        if (system.saveFiles[z].gametime == 0)
                        {
                            font.Draw(batch, font.large, "--EMPTY--", new Vector2(64, 64 + 64 * (z - 8 * currentPage)));
                        }
                    }
                }
                // The 64 px tall cursor covers both text lines of a slot.
                system.DrawCursor(batch, new Rectangle(64, 64 + 64 * ((int)pos[layer].Y - 8 * currentPage), 192, 64));
                // The flag is set when Save throws in Update, and cleared when the System screen
                // opens or a save succeeds.
                if (saveFailed)
                {
                    font.Draw(batch, font.large, "Save Failed", new Vector2(512, 64));
                }
             }
        }
    }
}
