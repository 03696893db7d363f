/*
 * Moves a projectile on a fixed heading, adding the firing ship's velocity, and draws it relative
 * to the camera. The Ship constructor takes its speed from the ship's selected weapon and its
 * position, rotation and velocity from the ship.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class Bullet : Sprite
    {
        public float speed;
        public Vector2 drift;
        public Vector2 startPos;
        /// <summary>
        /// Milliseconds of game time since the first Update; only ever increased here.
        /// </summary>
        public int rangeTimer;

        public Bullet()
        {
            speed = 5f;
        }

        public Bullet(Ship player)
        {
            speed = (player.weapons[player.selectedWeapon]).speed;
            pos = player.pos;
            startPos = player.pos;
            rot = player.rot;
            drift = player.speed;
        }

        public void Update(GameTime gametime , Texture2D bulletTex)
        {
            rangeTimer += gametime.ElapsedGameTime.Milliseconds;

            // Rotation 0 points up. With speed 5, rot 0 and drift (1, 0), each frame moves the
            // bullet by (+1, −5).
            pos.X += (speed * (float)Math.Sin(rot) + drift.X);
            pos.Y -= (speed * (float)Math.Cos(rot) - drift.Y);
            collision = new Rectangle((int)(pos.X - bulletTex.Width / 2), (int)(pos.Y - bulletTex.Height / 2), bulletTex.Width, bulletTex.Height);
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D bulletTex)
        {
            batch.Draw(bulletTex, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y), new Rectangle(0, 0, bulletTex.Width, bulletTex.Height), Color.White, rot, new Vector2(bulletTex.Width / 2, bulletTex.Height / 2), 1f, SpriteEffects.None, 0);
        }
    }
}
