/*
 * Marks a 100 × 100 goal box centred on a point. It is reached either when the player's collision
 * box overlaps it or, if it follows an enemy ship, when that ship's armor is zero or below. With a
 * target, Update re-centres the box on the ship each frame; once set, reached is never cleared
 * here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class WayPoint
    {
        public Vector2 pos;
        public Rectangle collision;
        public bool reached;
        /// <summary>
        /// Null for a fixed point; whether this is null picks which reach test Update uses.
        /// </summary>
        public EnemyShip target;

        public WayPoint(Vector2 position)
        {
            pos = position;
            // For example, pos (300, 200) gives a box spanning (250, 150) to (350, 250).
            collision = new Rectangle((int)pos.X - 50, (int)pos.Y - 50, 100, 100);
            target = null;
        }

        public WayPoint(EnemyShip newTarget)
        {
            target = newTarget;
            pos = target.pos;
            collision = new Rectangle((int)pos.X - 50, (int)pos.Y - 50, 100, 100);
        }

        public void Update(GameTime gametime, Ship player)
        {
            if (target != null)
            {
                pos = target.pos;
                collision = new Rectangle((int)pos.X - 50, (int)pos.Y - 50, 100, 100);
                if (target.armor <= 0)
                {
                    reached = true;
                }
            }
            else
            {
                if (player.collision.Intersects(collision))
                {
                    reached = true;
                }
            }
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D tex)
        {
            batch.Draw(tex, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y), new Rectangle(0, 0, tex.Width, tex.Height), Color.White, 0, new Vector2(tex.Width / 2, tex.Height / 2), 1f, SpriteEffects.None, 0);
        }
    }
}
