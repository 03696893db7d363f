using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceAdventure;

namespace AdventureRpg {
    public class Credits {
        public List<string> lines;
        public float pos;  // For scrolling
        public bool isDone;  // For game to know when to exit
        public int timer;  // To wait before accepting player input
        public int lastMenu;  // For Credits to know where to return to
        public Credits() {
            this.lines = new List<string>();
        }
        public Credits(string filename) {
            // Skipping stays locked for the first 1000 ms.
            this.timer = 1000;
            this.lines = new List<string>();
            StreamReader sr = new StreamReader("Data/Credits/" + filename + ".txt");
            while (!sr.EndOfStream) {
                this.lines.Add(sr.ReadLine());
            }
            sr.Close();
        }
        public void Update(GameTime gametime, PlayerIndex pIndex) {
            KeyboardState keyboard = Keyboard.GetState();
            GamePadState gamepad = GamePad.GetState(pIndex);
            // ElapsedGameTime.Milliseconds is only the millisecond component, so a frame of a
            // second or more subtracts less than its length.
            this.timer -= gametime.ElapsedGameTime.Milliseconds;
            if (this.timer <= 0) {
                this.timer = 0;
            }
            // If enough time has passed
            if (this.timer == 0) {
                if (keyboard.IsKeyDown(Keys.Space) || gamepad.IsButtonDown(Buttons.Start)) {
                    this.isDone = true;   // Hitting Start or Space quits
                }
            }
            // Scroll speed is per update call, not per elapsed millisecond, so it depends on the
            // update rate.
            this.pos -= 0.5f;  // Scroll Credits  
            // Scrolling ends once pos passes the height of all lines (32 px each) plus 480, e.g.
            // 10 lines end below -800, which at 0.5 per update is 1600 updates.
            if (this.pos < -1 * (32*this.lines.Count + 480)) {  // This looks at the last line + 480
                this.isDone = true;   // Auto-exits credits when done scrolling
            }
        }
        public void Draw(SpriteBatch batch, Font font) {
            for (int i = 0; i < this.lines.Count; i++) {
                // Line i starts 480 px down plus 32 px per line, then moves up with pos.
                font.Draw(batch, font.medium, "" + this.lines[i], new Vector2(64, (480+32*i + this.pos)));
            }
        }
    }
}

namespace StarCross {
    public enum StorageDeviceSelectorEventResponse {
        None,
        Prompt,
        Force
    }
}
