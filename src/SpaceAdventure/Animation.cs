/*
 * Steps through the frames of a horizontal sprite strip on a millisecond timer. The current
 * frame's source rectangle is kept in result, which callers pass to SpriteBatch.Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace SpaceAdventure
{
    public class Animation
    {
        public int timer = 0;

        public int maxFrames = 0;
        public int frame = 0;

        public Vector2 size = Vector2.Zero;

        public Rectangle result;
        public int frameRate = 0;

        public Animation()
        {

        }

        public Animation(int frames, int rate, Vector2 frameSize)
        {
            // Stores the last frame index, so an animation of 4 frames wraps after frame 3.
            maxFrames = frames - 1;
            size = frameSize;
            frameRate = rate;
            result = new Rectangle(0, 0, (int)size.X, (int)size.Y);
        }

        public void Animate(GameTime gametime)
        {
            timer -= gametime.ElapsedGameTime.Milliseconds;
            if (timer <= 0)
                timer = 0;

            // The timer starts at 0, so the first call advances at once; e.g. 4 frames of 16x32 at
            // 65 ms reach frame 2 after one more period, giving result (32, 0, 16, 32).
            if (timer == 0)
            {
                frame++;
                if (frame > maxFrames)
                    frame = 0;
                timer = frameRate;
            }

            result = new Rectangle((int)size.X * frame, 0, (int)size.X, (int)size.Y);
        }

        public void Reset()
        {
            frame = 0;
            timer = frameRate;
        }

    }
}
