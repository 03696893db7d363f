/*
 * Holds a world position that draw methods place at screen point (400, 300); Update simply
 * replaces it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class Camera
    {
        public Vector2 pos;

        public Camera()
        {
        }

        public void Update(Vector2 inputPos)
        {
            pos = inputPos;
        }
    }
}
