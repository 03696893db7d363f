/*
 * Runs a title menu with three screens (hub, difficulty choice and a save-file list), reading the
 * keyboard and the given player's gamepad on each Update. One millisecond timer debounces all
 * input: it counts down, stops at zero, and input is acted on only at zero, after which it is
 * restarted from moveDelay or clickDelay. pos.Y is the cursor row that Update moves and Draw turns
 * into a cursor rectangle. Choosing a difficulty writes static fields on Main, and the hub's
 * second row loads saves through system before showing the list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace SpaceAdventure
{
    public class Title
    {
        /// <summary>
        /// Milliseconds left before input is accepted again; input is read only when this is zero.
        /// </summary>
        public int timer;
        public int moveDelay;
        public int clickDelay;
        public CurrentState currentState;

        public Vector2 pos;

        public Title()
        {
            currentState = CurrentState.Hub;
            moveDelay = 150;
            clickDelay = 300;

            // Starting at clickDelay keeps a key still held on arrival, such as Enter, from acting
            // at once.
            timer = clickDelay;
        }

        public void Update(GameTime gametime, PlayerIndex pIndex, System system, ref StorageContainer container, StarCross.StorageDeviceManager deviceManager, TEA.Sound sound)
        {
            KeyboardState key = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(pIndex);
            // Milliseconds is the TimeSpan's millisecond component (0 to 999), not its total
            // length, so a frame longer than a second counts only its leftover part.
            timer -= gametime.ElapsedGameTime.Milliseconds;

            if (timer <= 0)
            {
                timer = 0;
            }

            // The blocks below are separate ifs, so several can act in one frame; Up and Down run
            // first, so a Select pressed in the same frame uses the moved row.
            if (timer == 0)
            {
                //Up
                if (key.IsKeyDown(Keys.Up) || pad.ThumbSticks.Left.Y > 0.5f)
                {
                    pos.Y -= 1;
                    if (pos.Y <= 0)
                        pos.Y = 0;

                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }

                //Down
                if (key.IsKeyDown(Keys.Down) || pad.ThumbSticks.Left.Y < -0.5f)
                {
                    pos.Y += 1;
                    // Row limits per screen: hub 0 to 3 for four entries, loading 0 to Count-1,
                    // difficulty 0 to 2.
                    if (currentState == CurrentState.Hub && pos.Y >= 3)
                        pos.Y = 3;
                    if (currentState == CurrentState.Loading && pos.Y >= system.saveFiles.Count - 1)
                        pos.Y = system.saveFiles.Count - 1;
                    if (currentState == CurrentState.SelectDifficulty && pos.Y > 2)
                        pos.Y = 2;
                    timer = moveDelay;
                    sound.PlaySfx("Cursor");
                }

                //Back
                if (key.IsKeyDown(Keys.Escape) || pad.IsButtonDown(Buttons.B))
                {
                    // On the hub, Back only restarts the timer and plays the sound.
                    if (currentState == CurrentState.Loading || currentState == CurrentState.SelectDifficulty)
                    {
                        currentState = CurrentState.Hub;
                        pos.Y = 0;
                    }

                    timer = clickDelay;
                    sound.PlaySfx("Cursor");
                }

                //Select
                if (key.IsKeyDown(Keys.Enter) || pad.IsButtonDown(Buttons.A))
                {
                    // Rows map Rookie to 3, Pilot to 2 and Lancer to 1, and the screen stays on
                    // difficulty selection.
                    if (currentState == CurrentState.SelectDifficulty)
                    {
                        if (pos.Y == 0)
                        {
                            Main.currentDifficulty = Main.Difficulty.Rookie;
                            Main.difficulty = 3f;
                        }

                        if (pos.Y == 1)
                        {
                            Main.currentDifficulty = Main.Difficulty.Pilot;
                            Main.difficulty = 2f;
                        }

                        if (pos.Y == 2)
                        {
                            Main.currentDifficulty = Main.Difficulty.Lancer;
                            Main.difficulty = 1f;
                        }
                    }

                    // Hub is checked after SelectDifficulty, so the press that opens the
                    // difficulty screen does not also apply row 0's difficulty.
                    if (currentState == CurrentState.Hub)
                    {
                        //Start
                        if (pos.Y == 0)
                        {
                            currentState = CurrentState.SelectDifficulty;
                            timer = clickDelay;
                            pos.Y = 0;
                        }

                        if (pos.Y == 1)
                        {
                            // In trial mode the Load row only restarts the timer.
                            if (!Main.trialMode)
                            {
                                try
                                {
                                    // The state is switched before the load call; the catch
                                    // restarts the timer and cursor row whatever the load outcome.
                                    currentState = CurrentState.Loading;
                                    system.LoadSaveFiles(ref container, deviceManager);
                                    pos.Y = 0;

                                    timer = clickDelay;
                                }
                                catch
                                {
                                    timer = clickDelay;
                                    pos.Y = 0;
                                }
                            }
                            else
                            {
                                timer = clickDelay;
                            }
                        }
                    }

                    // Plays on every Select press, whatever the screen or row.
                    sound.PlaySfx("Decision");
                }
            }
        }

        public void Draw(SpriteBatch batch, System system, Font font)
        {
            // The window texture fills the full 800 by 600 area behind every screen.
            batch.Draw(system.windowTex, new Rectangle(0, 0, 800, 600), Color.White);

            if (currentState == CurrentState.Hub)
            {
                font.Draw(batch, font.xLarge, "Nova Lancer", new Vector2(96, 64));
                font.Draw(batch, font.large, "Start", new Vector2(480, 384));
                font.Draw(batch, font.large, "Load", new Vector2(480, 416));
                font.Draw(batch, font.large, "Exit", new Vector2(480, 448));
                font.Draw(batch, font.large, "Credits", new Vector2(480, 480));

                // Cursor y is 388 plus 32 per row, e.g. row 2 gives 452, just under "Exit" drawn
                // at 448.
                system.DrawCursor(batch, new Rectangle(476, 388 + ((int)pos.Y * 32), 160, 32));
            }

            if (currentState == CurrentState.SelectDifficulty)
            {
                font.Draw(batch, font.xLarge, "Select Difficulty", new Vector2(96, 64));
                font.Draw(batch, font.medium, "Settings may be modified later in config", new Vector2(96, 128));
                font.Draw(batch, font.large, "Rookie", new Vector2(480, 384));
                font.Draw(batch, font.large, "Pilot", new Vector2(480, 416));
                font.Draw(batch, font.large, "Lancer", new Vector2(480, 448));

                system.DrawCursor(batch, new Rectangle(476, 388 + ((int)pos.Y * 32), 160, 32));
            }

            if (currentState == CurrentState.Loading)
            {
                int i = 0;

                int page = 0;
                // Eight slots per page, up to four pages: rows 0 to 7 are page 0, and row 10 is
                // page 1, showing slots 8 to 15.
                if (pos.Y > 7)
                    page = 1;
                if (pos.Y > 15)
                    page = 2;
                if (pos.Y > 23)
                    page = 3;

                int currentStep = 8 * page;

                // Draws up to eight slots from the page start and stops early at the end of the
                // list.
                for (i = currentStep; i <= currentStep + 7; i++)
                {
                    if (i >= system.saveFiles.Count) { break; }

                    // A gametime of zero marks an empty slot; filled slots take 64 px each, with
                    // credits 32 px below the time line.
                    if (system.saveFiles[i].gametime != 0)
                    {
                        font.Draw(batch, font.medium, "Time: " + (system.saveFiles[i].hours_played / 3600000) + ":" + (system.saveFiles[i].minutes_played / 60000) + ":" + (system.saveFiles[i].seconds_played / 1000), new Vector2(64, 64 + ((64) * (i - (8 * page)))));
                        font.Draw(batch, font.medium, "Credits: " + system.saveFiles[i].credits, new Vector2(64, 96 + ((64) * (i - (8 * page)))));
                    }

                    if (system.saveFiles[i].gametime == 0)
                    {
                        font.Draw(batch, font.large, "--EMPTY--", new Vector2(64, 64 + ((64) * (i - (8 * page)))));
                    }
                }

                // Cursor y uses the row within the page, e.g. row 10 on page 1 gives 64 + 64 × 2 =
                // 192.
                system.DrawCursor(batch, new Rectangle(64, 64 + (64 * ((int)pos.Y - (8 * page))), 192, 64));
            }
        }

        /// <summary>
        /// Screens of the title menu; Update switches from Hub to the other two and Back returns to
        /// Hub.
        /// </summary>
        public enum CurrentState
        {
            Hub,
            Loading,
            SelectDifficulty
        }
    }
}
