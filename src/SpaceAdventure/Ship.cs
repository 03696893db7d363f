/*
 * Player ship, built either with fixed defaults at a map's centre or from a named '#'-separated
 * row of the ship database. Update runs once per frame: it ticks the ship, shield and weapon
 * timers, reads keyboard and gamepad input for thrust, turning, weapon switching and firing, moves
 * the ship with speed caps, friction and map bounds, resolves debris bounces and damage, and then
 * updates the weapons, the shield barrier and the damage flash. Draw renders the weapon bullets,
 * then the ship and thruster at a fixed screen point, then the barrier. Health, shield and texture
 * fields come from Sprite, and tex must be loaded before Update or Draw.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using TEA;

namespace SpaceAdventure
{
    public class Ship : Sprite
    {
        public float maxSpeed;
        public float accel;
        public float turnSpeed;
        public int radarRange;

        /// <summary>
        /// Velocity in pixels per frame, added to pos once per Update.
        /// </summary>
        public Vector2 speed;

        //Weapons
        public int selectedWeapon;
        /// <summary>
        /// Debounce for weapon switching in milliseconds, separate from each Weapon's own firing
        /// cooldown.
        /// </summary>
        public int weaponTimer;

        public int target = 0;
        public bool hasTarget = false;

        public int price = 0;

        public List<Weapon> weapons;

        public string[] descriptions;

        public int invincibleTimer; //The amount of time the ship is invincible after colliding with debris
        
        /// <summary>
        /// Thruster flame frames, created only by the file-based constructor.
        /// </summary>
        public Animation thrusterAnimation;

        public Ship()
        {

        }

        /// <summary>
        /// Default ship for a map: placed at the map's centre with a single TwinArrow weapon and 15
        /// shields and armor.
        /// </summary>
        public Ship(Map map)
        {
            maxSpeed = 5f;
            accel = .1f;
            turnSpeed = .05f;                   

            weapons = new List<Weapon>();
            weapons.Add(new Weapon("TwinArrow"));

            pos = new Vector2(map.size.X / 2f, map.size.Y / 2f);

            maxShields = 15;
            shields = maxShields;
            shieldRegen = 1;
            shieldRegenRate = 1000;
            shieldDownTime = 5000;
            maxArmor = 15;
            armor = maxArmor;

            radarRange = 600;
        }

        public Ship(string filename)
        {
            // After a skipped header line, each row holds '#'-separated fields in a fixed order:
            // name, texture, thruster texture, thruster frame width and height, max speed,
            // acceleration, turn speed, '&'-separated weapon names, armor, shields, shield regen
            // amount, regen rate, shield down time, radar range, price, point reward and
            // '&'-separated descriptions.
            StreamReader reader = new StreamReader("Data/Database/Ships.txt");
            reader.ReadLine();
            string[] line = reader.ReadLine().Split('#');
            // Scans until the first field equals the requested name; with no match, ReadLine
            // eventually returns null and Split throws.
            while (line[0] != filename)            
                line = reader.ReadLine().Split('#');
            name = line[0];
            texPath = line[1];
            thrusterTexPath = line[2];
            thrustSize = new Vector2(int.Parse(line[3], CultureInfo.InvariantCulture.NumberFormat),
                int.Parse(line[4], CultureInfo.InvariantCulture.NumberFormat));
            maxSpeed = float.Parse(line[5], CultureInfo.InvariantCulture.NumberFormat);
            accel = float.Parse(line[6], CultureInfo.InvariantCulture.NumberFormat);
            turnSpeed = float.Parse(line[7], CultureInfo.InvariantCulture.NumberFormat);
            weapons = new List<Weapon>();
            string[] weaponNames = line[8].Split('&');
            foreach (string s in weaponNames)
            {
                weapons.Add(new Weapon(s));
            }
            // Armor and shields are scaled by Main.difficulty and then truncated; e.g. 15 at
            // difficulty 1.5 gives 22.
            maxArmor = (int)(int.Parse(line[9], CultureInfo.InvariantCulture.NumberFormat) * Main.difficulty);
            armor = maxArmor;
            maxShields = (int)(int.Parse(line[10], CultureInfo.InvariantCulture.NumberFormat) * Main.difficulty);
            shields = maxShields;
            shieldRegen = int.Parse(line[11], CultureInfo.InvariantCulture.NumberFormat);
            shieldRegenRate = int.Parse(line[12], CultureInfo.InvariantCulture.NumberFormat);
            shieldDownTime = int.Parse(line[13], CultureInfo.InvariantCulture.NumberFormat);
            radarRange = int.Parse(line[14], CultureInfo.InvariantCulture.NumberFormat);
            price = int.Parse(line[15], CultureInfo.InvariantCulture.NumberFormat);
            pointReward = int.Parse(line[16], CultureInfo.InvariantCulture.NumberFormat);
            descriptions = line[17].Split('&');
            reader.Close();

            // Four thruster frames of thrustSize, each shown for 65 ms.
            thrusterAnimation = new Animation(4, 65, thrustSize);

            barrier = new Particle(0, pos, 100);
        }

        //Update the ship's rotation, speed, animation and controls
        public void Update(GameTime gametime, PlayerIndex pIndex, Map map, Sound sound)
        {

            KeyboardState keyState = Keyboard.GetState();
            GamePadState gState = GamePad.GetState(pIndex);

            isThrusting = false;

            // Each countdown in Update subtracts the frame's elapsed milliseconds and clamps at 0,
            // so a value of 0 means the timer has expired.
            invincibleTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (invincibleTimer <= 0)
                invincibleTimer = 0;

            weaponTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (weaponTimer <= 0)
                weaponTimer = 0;

            //Shields
            shieldDownTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (shieldDownTimer <= 0)
                shieldDownTimer = 0;
            // Regeneration only counts down after the shield down time from the last hit has run
            // out. Each time the regen timer expires, shields gain shieldRegen up to maxShields
            // and the timer reloads; with regen 1 and rate 1000 that is one point per second.
            if (shieldDownTimer == 0)
            {
                shieldRegenTimer -= gametime.ElapsedGameTime.Milliseconds;
                if (shieldRegenTimer <= 0)
                    shieldRegenTimer = 0;
            }

            if (shieldRegenTimer == 0)
            {
                shields += shieldRegen;
                if (shields >= maxShields)
                    shields = maxShields;
                shieldRegenTimer = shieldRegenRate;
            }

            //Weapon Timers
            foreach (Weapon w in weapons)
            {
                w.timer -= gametime.ElapsedGameTime.Milliseconds;
                if (w.timer <= 0)
                    w.timer = 0;
            }

            //Thrust
            if (keyState.IsKeyDown(Keys.Up) || gState.ThumbSticks.Left.Y > 0.5f)
            {
                isThrusting = true;
                
                thrusterAnimation.Animate(gametime);

                // Thrust adds acceleration along the facing only while the speed magnitude is
                // below maxSpeed. Rot 0 faces up because Y is negated; e.g. rot 0 with accel 0.1
                // takes 0.1 from speed.Y.
                float speedSquared = Math.Abs(speed.Y) * Math.Abs(speed.Y) + Math.Abs(speed.X) * Math.Abs(speed.X);
                if (Math.Sqrt(speedSquared) < maxSpeed)
                {
                    speed.X += accel * (float)Math.Sin(rot);
                    speed.Y -= accel * (float)Math.Cos(rot);
                }
            }
            //Rotate Left
            if (keyState.IsKeyDown(Keys.Left) || gState.ThumbSticks.Right.X < -0.5f)
            {
                rot -= turnSpeed;
            }
            //Rotate Right
            if (keyState.IsKeyDown(Keys.Right) || gState.ThumbSticks.Right.X > 0.5f)
            {
                rot += turnSpeed;
            }

            //Switch Weapons
            if (keyState.IsKeyDown(Keys.RightControl) || gState.IsButtonDown(Buttons.X))
            {
                // Holding the switch input moves to the next weapon every 300 ms and wraps from
                // the last weapon back to index 0.
                if (weaponTimer == 0)
                {
                    selectedWeapon++;
                    if (selectedWeapon > weapons.Count - 1)
                        selectedWeapon = 0;
                    weaponTimer = 300;
                }
            }

            //Fire Primary
            if (keyState.IsKeyDown(Keys.Space) || gState.IsButtonDown(Buttons.RightTrigger))
            {
                // Fires only when the selected weapon's cooldown is 0 and it has ammo. Each bullet
                // costs one ammo, so a multi-shot volley can push ammo below 0 before the clamp
                // below.
                if (weapons[selectedWeapon].timer == 0 && weapons[selectedWeapon].ammo > 0)
                {
                    if (weapons[selectedWeapon].numShots == 1)
                    {
                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        weapons[selectedWeapon].ammo -= 1;
                    }
                    if (weapons[selectedWeapon].numShots == 2)
                    {
                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        // Adding 1.57 to rot is about a quarter turn, so the offset runs sideways
                        // to the facing; at rot 0 the two bullets sit a quarter of the texture
                        // width to the right and left of centre.
                        weapons[selectedWeapon].bullets[weapons[selectedWeapon].bullets.Count - 1].pos +=
                            new Vector2((tex.Width / 4) * (float)Math.Sin(rot + 1.57f),
                            -(tex.Height / 4) * (float)Math.Cos(rot + 1.57f));
                        weapons[selectedWeapon].ammo--;

                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        weapons[selectedWeapon].bullets[weapons[selectedWeapon].bullets.Count - 1].pos -=
                            new Vector2((tex.Width / 4) * (float)Math.Sin(rot + 1.57f),
                            -(tex.Height / 4) * (float)Math.Cos(rot + 1.57f));
                        weapons[selectedWeapon].ammo -= 1;
                    }
                    // Three shots: one offset a third of the texture size to each side, and one
                    // left at the ship's centre.
                    if (weapons[selectedWeapon].numShots == 3)
                    {
                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        weapons[selectedWeapon].bullets[weapons[selectedWeapon].bullets.Count - 1].pos +=
                            new Vector2((tex.Width / 3) * (float)Math.Sin(rot + 1.57f),
                            -(tex.Height / 3) * (float)Math.Cos(rot + 1.57f));
                        weapons[selectedWeapon].ammo--;

                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        weapons[selectedWeapon].ammo--;

                        weapons[selectedWeapon].bullets.Add(new Bullet(this));
                        weapons[selectedWeapon].timer = weapons[selectedWeapon].coolDown;
                        weapons[selectedWeapon].bullets[weapons[selectedWeapon].bullets.Count - 1].pos -=
                            new Vector2((tex.Width / 3) * (float)Math.Sin(rot + 1.57f),
                            -(tex.Height / 3) * (float)Math.Cos(rot + 1.57f));
                        weapons[selectedWeapon].ammo -= 1;
                    }
                    if (weapons[selectedWeapon].ammo <= 0)
                        weapons[selectedWeapon].ammo = 0;
                    sound.PlaySfx(weapons[selectedWeapon].shootSound);
                }
            }

            //Max Speed
            if (speed.X > maxSpeed)
                speed.X = maxSpeed;
            // Each axis is capped on its own, so diagonal speed can reach about 1.41 times
            // maxSpeed, e.g. about 7.07 with maxSpeed 5.
            if (speed.X < maxSpeed * -1)
                speed.X = maxSpeed * -1;
            if (speed.Y > maxSpeed)
                speed.Y = maxSpeed;
            if (speed.Y < maxSpeed * -1)
                speed.Y = maxSpeed * -1;

            //Speed
            pos += speed;

            //Speed Dampers
            if (speed.Y > accel)
                speed.Y -= map.friction;
            // Friction acts only on an axis whose speed exceeds accel, so smaller drift stays;
            // e.g. speed.Y 0.08 with accel 0.1 stays 0.08.
            if (speed.Y < accel * -1)
                speed.Y += map.friction;
            if (speed.X > accel)
                speed.X -= map.friction;
            if (speed.X < accel * -1)
                speed.X += map.friction;

            //Out of bounds limit
            if (pos.X < 0)
                pos.X = 0;
            // Position is clamped to the map rectangle, while speed is left unchanged.
            if (pos.X > map.size.X)
                pos.X = map.size.X;
            if (pos.Y < 0)
                pos.Y = 0;
            if (pos.Y > map.size.Y)
                pos.Y = map.size.Y;

            // Axis-aligned box centred on pos with the unrotated texture size, so rotation does
            // not change it.
            collision = new Rectangle((int)(pos.X - tex.Width / 2), (int)(pos.Y - tex.Height / 2), tex.Width, tex.Height);

            isCollided = false;
            foreach (Debris d in map.debris)
            {
                if (collision.Intersects(d.collision))
                {
                    isCollided = true;
                    // If the ship's centre lies within the debris' vertical span, the hit counts
                    // as side-on and X speed reverses; otherwise, if it lies within the horizontal
                    // span, Y speed reverses. A centre outside both spans, at a corner, sets
                    // isCollided without a bounce.
                    if (pos.Y > d.collision.Y && pos.Y < d.collision.Y + d.collision.Height)
                    {
                        speed *= new Vector2(-1, 1);
                        // Damage equals the bounced speed component, truncated, and goes to
                        // shields while any remain, otherwise to armor; a 500 ms invincibility
                        // window and the barrier display follow. E.g. speed.X of 3.7 costs 3
                        // shield points.
                        if (invincibleTimer == 0)
                        {
                            if (shields <= 0)
                                armor -= (int)Math.Abs(speed.X);
                            if (shields > 0)
                                shields -= (int)Math.Abs(speed.X);
                            invincibleTimer = 500;
                            barrier.timer = 500;
                        }
                        // An extra 1 pixel per frame pushes the ship out on the side its centre is
                        // on.
                        if (pos.X < d.collision.X)
                            speed += new Vector2(-1, 0);
                        if (pos.X > d.collision.X + d.collision.Width)
                            speed += new Vector2(1, 0);
                    }
                    else if (pos.X > d.collision.X && pos.X < d.collision.X + d.collision.Width)
                    {
                        speed *= new Vector2(1, -1);
                        if (invincibleTimer == 0)
                        {
                            if (shields <= 0)
                                armor -= (int)Math.Abs(speed.Y);
                            if (shields > 0)
                                shields -= (int)Math.Abs(speed.Y);
                            invincibleTimer = 500;
                            barrier.timer = 500;
                        }
                        if (pos.Y < d.collision.Y)
                            speed += new Vector2(0, -1);
                        if (pos.Y > d.collision.Y + d.collision.Height)
                            speed += new Vector2(0, 1);
                    }
                    if (shields <= 0)
                        shields = 0;
                    if (armor <= 0)
                        armor = 0;
                }
            }

            // Weapons update after the ship has moved and receive this ship and the map.
            foreach (Weapon w in weapons)
            {
                w.Update(gametime, this, map);
            }
            barrier.Update(gametime);
            UpdateFlash(gametime);
        }

        public void Draw(SpriteBatch batch, Camera camera, Texture2D shieldTex)
        {          
            // Bullets are drawn first so the ship covers them.
            foreach (Weapon w in weapons)
            {
                w.Draw(batch, camera);
            }

            //Ship
            batch.Draw(tex, new Vector2(400, 300), new Rectangle(0, 0, tex.Width, tex.Height), flashColor, rot,
                new Vector2(tex.Width / 2, tex.Height / 2), 1f, SpriteEffects.None, 0f);

            //Thruster
            if (isThrusting)
            {
                // The ship and thruster are drawn at screen point (400, 300), not at pos. The
                // thruster origin at minus half the ship height keeps the flame behind the ship's
                // tail as it rotates.
                batch.Draw(thrusterTex, new Vector2(400, 300), thrusterAnimation.result, Color.White, rot,
                    new Vector2(thrusterAnimation.result.Width / 2, -tex.Height / 2), 1f, SpriteEffects.None, 0f);
            }

            //Shield
            byte alpha = (byte)((255f / maxShields) * shields);
            // Shield alpha scales with the remaining shields, e.g. 5 of 15 gives 85. The barrier
            // shows only while its timer runs, and debris hits above set that timer to 500.
            if (barrier.timer != 0)
                barrier.Draw(batch, camera, shieldTex, pos, alpha);
        }

    }
}
