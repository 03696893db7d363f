/*
 * Shows a number at a world position that rises one pixel per 50 ms of game time, and lifetime
 * counts the steps taken.
 */
using Microsoft.Xna.Framework;

namespace SpaceAdventure
{
    public class Counter
    {
        public int value;
        public Vector2 pos;
        public int timer;
        public int lifetime;

        public Counter(int val, Vector2 position)
        {
            lifetime = 0;
            value = val;
            pos = position;
        }

        public void Update(GameTime gametime)
        {
            // The constructor does not set timer, so it starts at 0 and the first Update moves at
            // once.
            timer -= gametime.ElapsedGameTime.Milliseconds;
            if (timer <= 0)
            {
                timer = 0;
            }
            if (timer == 0)
            {
                lifetime++;
                pos += new Vector2(0, -1);
                timer = 50;
            }
        }

        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch batch, Font font, Camera camera)
        {
            font.Draw(batch, font.small, "" + value, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y));
        }
    }
}
