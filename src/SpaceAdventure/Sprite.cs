/*
 * Base state shared by ships: texture, position and rotation, collision box, thruster and barrier
 * data, shields with their regeneration timers, armor and a damage flash. UpdateFlash tints the
 * sprite by its armor fraction, and Ship.Update calls it each frame after its own timers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class Sprite
    {
        public string name;
        public string texPath;
        public Texture2D tex;

        public Rectangle collision;
        public bool isCollided = false;

        public bool isThrusting = false;
        public Vector2 thrustSize;
        public string thrusterTexPath;
        public Texture2D thrusterTex;

        public string shieldTexPath;

        public Particle barrier;

        public float rot;
        public float scale;
        public Vector2 pos;

        public int shields = 0;
        public int maxShields = 0;
        public int shieldRegen = 0;
        public int shieldRegenRate = 0; //The rate the shield regens
        public int shieldRegenTimer = 0; //The timer before the shield begins to regenerate
        public int shieldDownTime = 0; //The amount of time the shield is disabled after being shot
        public int shieldDownTimer = 0; //Must be 0 for the shield to regenerate

        public int armor = 0;
        public int maxArmor = 0;
        public int pointReward;

        /// <summary>
        /// Milliseconds until flashColor next toggles, counted down in UpdateFlash.
        /// </summary>
        public int flashTimer;
        public Color flashColor;

        public Sprite()
        {

        }

        public void UpdateFlash(GameTime gametime)
        {
            flashTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (flashTimer <= 0)
                flashTimer = 0;
            // Above 75% armor the tint is plain white. Lower bands alternate white and pale red,
            // faster as armor drops: every 500 ms above 50%, every 250 ms above 25%, and every 100
            // ms at or below 25%.
            if (flashTimer == 0)
            {
                if ((float)armor / (float)maxArmor > .75f)
                    flashColor = Color.White;
                if ((float)armor / (float)maxArmor > .5f && (float)armor / (float)maxArmor <= .75f)
                {
                    // The flashTimer == 0 check in the second branch stops a colour set by the
                    // first branch from flipping straight back in the same call. Toggling only
                    // starts from Color.White or the pale red, so any other flashColor is left
                    // unchanged.
                    if (flashColor == Color.White && flashTimer == 0)
                    {
                        flashColor = new Color(255, 200, 200);
                        flashTimer = 500;
                    }
                    if (flashColor == new Color(255, 200, 200) && flashTimer == 0)
                    {
                        flashColor = Color.White;
                        flashTimer = 500;
                    }
                }
                if ((float)armor / (float)maxArmor > .25f && (float)armor / (float)maxArmor <= .5f)
                {
                    if (flashColor == Color.White && flashTimer == 0)
                    {
                        flashColor = new Color(255, 200, 200);
                        flashTimer = 250;
                    }
                    if (flashColor == new Color(255, 200, 200) && flashTimer == 0)
                    {
                        flashColor = Color.White;
                        flashTimer = 250;
                    }
                }
                if ((float)armor / (float)maxArmor <= .25f)
                {
                    if (flashColor == Color.White && flashTimer == 0)
                    {
                        flashColor = new Color(255, 200, 200);
                        flashTimer = 100;
                    }
                    if (flashColor == new Color(255, 200, 200) && flashTimer == 0)
                    {
                        flashColor = Color.White;
                        flashTimer = 100;
                    }
                }
            }
        }

    }
}
