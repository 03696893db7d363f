/*
 * Provides a sprite used in three ways: a screen-space dot placed at random within 800 × 600, a
 * timed animated effect, or a shield overlay drawn at another position with variable alpha. The
 * Ship overload of Update copies the player's rotation and moves the particle against twice the
 * player's velocity. The plain overload counts the timer down to zero, moves by speed and steps
 * the animation. The Draw overloads differ in screen versus camera-relative placement and in
 * whether they use size, alpha or the animation frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class Particle : Sprite
    {
        public Vector2 speed;
        /// <summary>
        /// Remaining lifetime in ms, clamped at zero by Update(GameTime). EnemyShip draws its
        /// barrier only while this is nonzero.
        /// </summary>
        public int timer;
        public Animation animation;
        public int size;

        public Particle(Random rand)
        {
            pos = new Vector2(rand.Next(800), rand.Next(600));
        }

        public Particle(int lifeTime, Vector2 position)
        {
            timer = lifeTime;
            pos = position;
            size = 16;
            animation = new Animation(4, 40, new Vector2(16, 16));
        }

        public Particle(int lifeTime, Vector2 position, int eSize)
        {
            timer = lifeTime;
            pos = position;
            size = eSize;
            animation = new Animation(4, 40, new Vector2(16, 16));
        }

        public void Update(GameTime gametime, Ship player)
        {
            rot = player.rot;
            // Player speed (1, −2) gives speed (2, −4), moving the particle by (−2, 4) against the
            // player's motion.
            speed = player.speed*new Vector2(2,2);
            pos -= speed;
        }

        public void Update(GameTime gametime)
        {
            timer -= gametime.ElapsedGameTime.Milliseconds;
            if (timer <= 0)
            {
                timer = 0;
            }
            pos += speed;
            animation.Animate(gametime);
        }

        public void Draw(SpriteBatch batch, Texture2D particleTex)
        {
            batch.Draw(particleTex, new Vector2(pos.X, pos.Y), new Rectangle(0, 0, particleTex.Width, particleTex.Height), Color.White, rot, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D bulletTex)
        {
            batch.Draw(bulletTex, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y), new Rectangle(0, 0, bulletTex.Width, bulletTex.Height), Color.White, rot, new Vector2(bulletTex.Width / 2, bulletTex.Height / 2), 1f, SpriteEffects.None, 0);
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D bulletTex, Vector2 position, byte strength)
        {
            // The destination rectangle stretches the texture to size × size at the given position
            // rather than pos. Strength is the alpha, running from 0, which is invisible, to 255,
            // which is opaque.
            batch.Draw(bulletTex, new Rectangle(400 + (int)position.X - (int)camera.pos.X, 300 + (int)position.Y - (int)camera.pos.Y, size, size), new Rectangle(0, 0, bulletTex.Width, bulletTex.Height), new Color(255, 255, 255, strength), rot, new Vector2(bulletTex.Width / 2, bulletTex.Height / 2), SpriteEffects.None, 0);
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D bulletTex, bool isAnimated)
        {
            batch.Draw(bulletTex, new Rectangle(400 + (int)pos.X - (int)camera.pos.X, 300 + (int)pos.Y - (int)camera.pos.Y, size, size), animation.result, Color.White, rot, new Vector2(animation.result.Width / 2, bulletTex.Height / 2), SpriteEffects.None, 0);
        }
    }
}
