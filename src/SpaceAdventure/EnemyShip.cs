/*
 * Runs an AI ship that works through a state machine against the player each frame, with shield
 * regeneration, friction, map bounds and firing from its first weapon. Its stats come either from
 * fixed numbers or from a '#'-separated record in a ship data file. Update reads tex for the
 * collision box and the shot offsets, so a texture must be assigned before it runs. Update also
 * sets isThrusting, the collision box and the barrier timer that Draw relies on, so it should run
 * first each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Globalization;

namespace SpaceAdventure
{
    public class EnemyShip : Ship
    {
        /// <summary>
        /// Neutral waits for the player. Agressive heads at the player and fires. Defensive steers
        /// sideways without firing. Fleeing heads straight away from the player.
        /// </summary>
        public enum CurrentState { Neutral, Agressive, Defensive, Fleeing };
        /// <summary>
        /// The constructors never set this, so every ship starts Neutral.
        /// </summary>
        CurrentState currentState;
        /// <summary>
        /// fireRate only seeds fireTimer. After each volley, the timer is reloaded from
        /// weapons[0].coolDown instead.
        /// </summary>
        public int fireRate;
        public int fireTimer;
        /// <summary>
        /// Milliseconds until the next tactic roll. The constructors and each roll reset it to
        /// 3000.
        /// </summary>
        public int tacticTimer;
        /// <summary>
        /// Chooses the side Defensive steers to: 0 or 1, rolled each time the ship turns Defensive.
        /// </summary>
        public int evadeType;

        public EnemyShip()
        {
            maxSpeed = 5f;
            accel = 0.1f;
            turnSpeed = 0.05f;
            weapons = new List<Weapon>();
            weapons.Add(new Weapon());
            radarRange = 300;
        }

        public EnemyShip(Map map)
        {
            maxSpeed = 3f;
            accel = 0.1f;
            turnSpeed = 0.05f;
            weapons = new List<Weapon>();
            weapons.Add(new Weapon());
            radarRange = 250;
            // Spawns at a random point in [0, size) on each axis of the map.
            pos = new Vector2(map.rand.Next((int)map.size.X), map.rand.Next((int)map.size.Y));
            maxArmor = 10;
            armor = maxArmor;
            maxShields = 5;
            shields = maxShields;
            fireRate = 500;
            fireTimer = fireRate;
            tacticTimer = 3000;
        }

        public EnemyShip(Vector2 position)
        {
            maxSpeed = 3f;
            accel = 0.1f;
            turnSpeed = 0.05f;
            weapons = new List<Weapon>();
            weapons.Add(new Weapon());
            radarRange = 250;
            pos = position;
            maxArmor = 10;
            armor = maxArmor;
            maxShields = 5;
            shields = maxShields;
            fireRate = 500;
            fireTimer = fireRate;
            tacticTimer = 3000;
        }

        /// <summary>
        /// Reads Data/Database/Ships.txt, skips its first line, then scans '#'-separated records
        /// until field 0 equals filename. Fields 1–2 are texture paths and 3–4 the thrust frame
        /// size. Fields 5–7 are max speed, accel and turn speed, and field 8 holds
        /// '&amp;'-separated weapon names. Fields 9–16 are armor, shields, regen amount, regen
        /// rate, shield down time, radar, price and reward, and field 17 holds descriptions. If no
        /// record matches, ReadLine eventually returns null and the Split call throws.
        /// </summary>
        public EnemyShip(string filename, Vector2 position)
        {
            StreamReader reader = new StreamReader("Data/Database/Ships.txt");
            reader.ReadLine();
            string[] line = reader.ReadLine().Split('#');
            //searches for the correct name match
            while (line[0] != filename)
            {
                line = reader.ReadLine().Split('#');
            }
            name = line[0];
            texPath = line[1];
            thrusterTexPath = line[2];
            thrustSize = new Vector2(int.Parse(line[3]), int.Parse(line[4]));
            // The invariant culture makes '.' the decimal separator whatever the machine's locale.
            maxSpeed = float.Parse(line[5], CultureInfo.InvariantCulture);
            accel = float.Parse(line[6], CultureInfo.InvariantCulture);
            turnSpeed = float.Parse(line[7], CultureInfo.InvariantCulture);
            weapons = new List<Weapon>();
            //weapon slot parsing
            string[] weaponNames = line[8].Split('&');
            foreach (string item in weaponNames)
            {
                weapons.Add(new Weapon(item));
            }
            maxArmor = int.Parse(line[9], CultureInfo.InvariantCulture);
            armor = maxArmor;
            maxShields = int.Parse(line[10], CultureInfo.InvariantCulture);
            shields = maxShields;
            shieldRegen = int.Parse(line[11], CultureInfo.InvariantCulture);
            shieldRegenRate = int.Parse(line[12], CultureInfo.InvariantCulture);
            shieldDownTime = int.Parse(line[13], CultureInfo.InvariantCulture);
            radarRange = int.Parse(line[14], CultureInfo.InvariantCulture);
            price = int.Parse(line[15], CultureInfo.InvariantCulture);
            pointReward = int.Parse(line[16], CultureInfo.InvariantCulture);
            descriptions = line[17].Split('&');
            reader.Close();
            thrusterAnimation = new Animation(4, 65, thrustSize);
            // Timer 0 and size 100: Draw skips the barrier until other code sets barrier.timer.
            // Draw is passed the ship's own pos, so the barrier's stored position does not decide
            // where it appears.
            barrier = new Particle(0, pos, 100);
            pos = position;
        }
        
        public void Update(GameTime gametime, Ship player, Map map, TEA.Sound sound)
        {
            // Regeneration waits until shieldDownTimer reaches zero. Only then does
            // shieldRegenTimer count down.
            shieldDownTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (shieldDownTimer <= 0)
            {
                shieldDownTimer = 0;
            }
            if (shieldDownTimer == 0)
            {
                shieldRegenTimer -= gametime.ElapsedGameTime.Milliseconds;
                if (shieldRegenTimer <= 0)
                {
                    shieldRegenTimer = 0;
                }
            }
            if (shieldRegenTimer == 0)
            {
                shields += shieldRegen;
                if (shields >= maxShields)
                {
                    shields = maxShields;
                }
                // Each regen tick is four times shieldRegenRate apart; for example, a rate of 250
                // gives 1000 ms between gains of shieldRegen.
                shieldRegenTimer = shieldRegenRate*4;
            }

            // Points from the player to this ship; every steering angle below derives from it.
            Vector2 difference = pos - player.pos;
            // Cleared every frame and set again only by branches that thrust, so Draw shows the
            // flame only on frames with thrust.
            isThrusting = false;
                if (currentState != CurrentState.Neutral)
                {
                    // Ships that are not Neutral re-roll their tactic every 3000 ms.
                    tacticTimer -= gametime.ElapsedGameTime.Milliseconds;
                    if (tacticTimer <= 0)
                    {
                        tacticTimer = 0;
                    }

                    if (tacticTimer == 0)
                    {
                        // A 0 gives a 50% chance to swap between Agressive and Defensive. Armor
                        // below half always forces Fleeing: with maxArmor 10, armor 4 flees and
                        // armor 5 does not. The tacticTimer == 0 tests stop a ship that has just
                        // turned Defensive from flipping straight back to Agressive in the same
                        // roll. Once Fleeing, neither swap applies, so the ship stays Fleeing
                        // until the range check below makes it Neutral.
                        int rand = map.rand.Next(2);
                        if (armor < (maxArmor/2) && tacticTimer == 0)
                        {
                            currentState = CurrentState.Fleeing;
                            tacticTimer = 3000;
                        }
                        if (armor >= (maxArmor / 2) && currentState == CurrentState.Agressive && tacticTimer == 0 && rand == 0)
                        {
                            evadeType = map.rand.Next(2);
                            currentState = CurrentState.Defensive;
                            tacticTimer = 3000;
                        }
                        if (armor >= (maxArmor / 2) && currentState == CurrentState.Defensive && tacticTimer == 0 && rand == 0)
                        {
                            currentState = CurrentState.Agressive;
                            tacticTimer = 3000;
                        }
                        // The timer is reset after every roll, even when no state changed.
                        tacticTimer = 3000;
                    }
                }
            if (currentState == CurrentState.Neutral)
            {
                // This is a square test, not a circle: the player must be within radarRange on
                // both axes.
                if (difference.X < radarRange && difference.X > -radarRange && difference.Y < radarRange && difference.Y > -radarRange)
                {
                    currentState = CurrentState.Agressive;
                }
            }

            if (currentState == CurrentState.Agressive || currentState == CurrentState.Defensive)
            {
                    if (currentState == CurrentState.Agressive)
                    {
                        // Movement runs along (sin rot, −cos rot), so subtracting about π/2 from
                        // the Atan2 angle makes the ship head straight at the player.
                        rot = (float)Math.Atan2(difference.Y, difference.X) - 1.57f;
                    }
                    if (currentState == CurrentState.Defensive)
                    {
                        // evadeType 0 turns 90° off the line to the player and 1 turns the other
                        // 90°, so either way the ship moves sideways.
                        if (evadeType == 0)
                        {
                            rot = (float)Math.Atan2(difference.Y, difference.X);
                        }
                        if(evadeType == 1)
                        {
                            rot = (float)Math.Atan2(difference.Y, difference.X)+3.14f;
                        }
                    }
                    float distanceSquared = ((Math.Abs(difference.Y) * Math.Abs(difference.Y)) + (Math.Abs(difference.X) * Math.Abs(difference.X)));
                    // Defensive always thrusts. Agressive thrusts only while farther than range /
                    // speed / 0.75 of weapons[0]; for example, range 600 and speed 5 give 160
                    // units.
                    if (currentState == CurrentState.Defensive || (currentState == CurrentState.Agressive && Math.Sqrt(distanceSquared) > ((weapons[0].range / weapons[0].speed) / 0.75f)))
                    {
                        isThrusting = true;
                        thrusterAnimation.Animate(gametime);
                        float speedSquared = ((Math.Abs(speed.Y)) * (Math.Abs(speed.Y))) + ((Math.Abs(speed.X)) * (Math.Abs(speed.X)));
                        // Acceleration stops once the speed magnitude reaches maxSpeed, so one
                        // step can overshoot it by up to accel.
                        if (Math.Sqrt(speedSquared) < maxSpeed)
                        {
                            speed.X += accel * (float)Math.Sin(rot);
                            speed.Y -= accel * (float)Math.Cos(rot);
                        }
                    }
                // Position advances in both combat states even without thrust, so the ship coasts.
                pos += speed;

                fireTimer -= gametime.ElapsedGameTime.Milliseconds;
                if (fireTimer <= 0)
                {
                    fireTimer = 0;
                }
                // Only Agressive fires. With two shots, they are offset a quarter of the texture
                // size to each side of the heading. With three, one is at +1/3, one is at the
                // centre and one is at −1/3. Any other numShots adds no bullets, but the timer
                // still reloads and the sound still plays.
                if (currentState == CurrentState.Agressive && fireTimer == 0)
                {
                    if (weapons[0].numShots == 1)
                    {
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = weapons[0].coolDown;
                    }
                    if (weapons[0].numShots == 2)
                    {
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = weapons[0].coolDown;
                        // The vector (sin(rot+π/2), −cos(rot+π/2)) is the heading turned 90°, so
                        // the offset is sideways to the ship.
                        weapons[0].bullets[weapons[0].bullets.Count - 1].pos += new Vector2((tex.Width / 4) * (float)Math.Sin(rot + 1.57f), -(tex.Height / 4) * (float)Math.Cos(rot + 1.57f));
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = (weapons[selectedWeapon]).coolDown;
                        weapons[0].bullets[weapons[selectedWeapon].bullets.Count - 1].pos -= new Vector2((tex.Width / 4) * (float)Math.Sin(rot + 1.57f), -(tex.Height / 4) * (float)Math.Cos(rot + 1.57f));
                    } 
                    if (weapons[0].numShots == 3)
                    {
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = (weapons[selectedWeapon]).coolDown;
                        weapons[0].bullets[weapons[0].bullets.Count - 1].pos += new Vector2((tex.Width / 3) * (float)Math.Sin(rot + 1.57f), -(tex.Height / 3) * (float)Math.Cos(rot + 1.57f));
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = weapons[selectedWeapon].coolDown;
                        weapons[0].bullets.Add(new Bullet(this));
                        weapons[0].timer = weapons[0].coolDown;
                        weapons[0].bullets[weapons[0].bullets.Count - 1].pos -= new Vector2((tex.Width / 3) * (float)Math.Sin(rot + 1.57f), -(tex.Height / 3) * (float)Math.Cos(rot + 1.57f));
                    }
                    fireTimer = weapons[0].coolDown;
                    sound.PlaySfx(weapons[0].shootSound);
                }
            }

            
            
            if (currentState == CurrentState.Fleeing)
            {
                // Adding about π/2 to the Atan2 angle points movement directly away from the
                // player; fleeing thrusts every frame.
                rot = (float)Math.Atan2(difference.Y, difference.X) + 1.57f;
                float speedSquared = ((Math.Abs(speed.Y)) * (Math.Abs(speed.Y))) + ((Math.Abs(speed.X)) * (Math.Abs(speed.X)));

                isThrusting = true;
                thrusterAnimation.Animate(gametime);
                if (Math.Sqrt(speedSquared) < maxSpeed)
                {
                    speed.X += accel * (float)Math.Sin(rot);
                    speed.Y -= accel * (float)Math.Cos(rot);
                }
                pos += speed;
            }

            // Disengaging at 1.5 × radarRange leaves a gap before re-engaging. With radar 250, the
            // ship engages within 250 and drops to Neutral beyond 375 on either axis.
            if (difference.X > radarRange*1.5f || difference.X < -radarRange*1.5f || difference.Y > radarRange*1.5f || difference.Y < -radarRange*1.5f)
            {
                currentState = CurrentState.Neutral;
                tacticTimer = 3000;
            }

            // Every weapon is updated, not only weapons[0] which does the firing.
            foreach (Weapon weapon in weapons)
            {
                weapon.Update(gametime, this, map);
            }

            // Friction applies only while a speed component exceeds accel in size. With accel 0.1,
            // a component of 0.08 is never reduced, so the ship keeps a slow drift.
            if (speed.Y > accel)
            {
                speed.Y -= map.friction;
            }
            if (speed.Y < -accel)
            {
                speed.Y += map.friction;
            }
            if (speed.X > accel)
            {
                speed.X -= map.friction;
            }
            if (speed.X < -accel)
            {
                speed.X += map.friction;
            }

            // Keeps the ship within [0, map.size] on each axis.
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            if (pos.X > map.size.X)
            {
                pos.X = map.size.X;
            }
            if (pos.Y < 0)
            {
                pos.Y = 0;
            }
            if (pos.Y > map.size.Y)
            {
                pos.Y = map.size.Y;
            }

            // The box is built after clamping, so it matches the final position this frame.
            collision = new Rectangle((int)(pos.X - tex.Width / 2), (int)(pos.Y - tex.Height / 2), tex.Width, tex.Height);
            barrier.Update(gametime);
            UpdateFlash(gametime);
            // Shields and armor never go below zero. A WayPoint that targets this ship treats
            // armor at or below zero as reached.
            if (shields <= 0)
            {
                shields = 0;
            }
            if (armor <= 0)
            {
                armor = 0;
            }
        }

        public void Draw(Camera camera, SpriteBatch batch, Texture2D shieldTex)
        {
            // Bullets are drawn before the hull, so the ship appears over its own shots.
            foreach (Weapon weapon in weapons)
            {
                weapon.Draw(batch, camera);
            }
            batch.Draw(tex, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y), new Rectangle(0, 0, tex.Width, tex.Height), flashColor, rot, new Vector2(tex.Width / 2, tex.Height / 2), 1f, SpriteEffects.None, 0);
            if (isThrusting == true)
            {
                // The negative Y origin moves the flame half the hull height toward the tail,
                // which is below the ship at rot 0, and the flame turns with the ship.
                batch.Draw(thrusterTex, new Vector2(400 + pos.X - camera.pos.X, 300 + pos.Y - camera.pos.Y), thrusterAnimation.result, Color.White, rot, new Vector2(thrusterAnimation.result.Width / 2, -tex.Height / 2), 1f, SpriteEffects.None, 0);
            }
            // Barrier alpha scales with remaining shields; for example, maxShields 5 and shields 3
            // give 153.
            byte strength = (byte)(255.0f/maxShields*shields);
            if (barrier.timer != 0)
            {
                barrier.Draw(batch, camera, shieldTex, pos,strength);
            }
        }
    }
}
