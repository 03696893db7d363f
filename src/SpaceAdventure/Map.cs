/*
 * Holds one level's world and steps it each frame: enemy ships, rotating debris, waypoints,
 * powerups, floating score counters and screen-space particles. The game must call Update before
 * the draw methods each frame, because Update resolves every bullet hit, adds to the score and
 * then replaces each list with its survivors. World objects are drawn at 400 + pos - camera.pos
 * and 300 + pos - camera.pos on an 800x600 screen, while DrawBackground, DrawParticles and
 * DrawStats work in fixed screen coordinates. Powerup and Debris need tex set before their first
 * Update, since both build collision rectangles from its size, and SaveFile accumulates play time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace SpaceAdventure
{
    /// <summary>
    /// Update reassigns every entity list with FindAll, so a list reference taken before Update no
    /// longer matches the map afterwards.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// The *Source arrays hold the '#'-separated fields of one map-file line each; only the
        /// file constructor fills them.
        /// </summary>
        public string[] debrisSource;
        public List<Debris> debris;
        public string[] enemySource;
        public string[] enemyBulletSource;
        public string[] enemyExplosionSource;
        public List<EnemyShip> enemyShips;
        public string[] objectiveSource;
        public List<WayPoint> objectives;
        public string[] powerupSource;
        public List<Powerup> powerups;
        public List<Counter> counters;
        /// <summary>
        /// A single shared generator: Debris constructors and particle spawning draw from it, so it
        /// must exist before they run.
        /// </summary>
        public Random rand;
        /// <summary>
        /// Set to 0.05 by the default constructor and 0.01 by the file constructor.
        /// </summary>
        public float friction;
        /// <summary>
        /// World bounds. Random placement uses rand.Next on each axis, so coordinates fall in 0 to
        /// size-1, and DrawStats compares the player's position with it.
        /// </summary>
        public Vector2 size;
        public string backgroundPath;
        public Texture2D background;
        public List<Particle> particles;
        public string particlePath;
        public Texture2D particleTex;
        public Texture2D shieldTex;
        public Texture2D boundary;
        public Texture2D radar;
        public Texture2D statBar;
        public Texture2D blip;
        public Texture2D waypointTex;
        public string filePath;
        public Texture2D file;
        /// <summary>
        /// Grows only through AddToScore.
        /// </summary>
        public int score;
        public Vector2 startPos;
        public string music;
        public Map()
        {
            // size and rand are set before the loops below because each Debris constructor reads
            // map.rand and map.size through this.
            this.size = new Vector2(3200, 3200);
            this.particles = new List<Particle>();
            this.rand = new Random();
            this.friction = 0.05f;
            this.counters = new List<Counter>();
            this.debris = new List<Debris>();
            // Default world: 100 debris pieces, 32 enemy ships, 10 random waypoints plus one
            // chasing an enemy, and 30 powerups.
            for (int i = 0; i < 100; i++)
            {
                this.debris.Add(new Debris(this));
            }
            this.enemyShips = new List<EnemyShip>();
            for (int i = 0; i < 32; i++)
            {
                this.enemyShips.Add(new EnemyShip(this));
            }
            this.objectives = new List<WayPoint>();
            for (int i = 0; i < 10; i++)
            {
                objectives.Add(new WayPoint(new Vector2(rand.Next((int)size.X), rand.Next((int)size.Y))));
            }
            // This eleventh waypoint is built from enemyShips[0], so its target is non-null and
            // the radar draws it red instead of green.
            objectives.Add(new WayPoint(enemyShips[0]));
            this.powerups = new List<Powerup>();
            for (int i = 0; i < 30; i++)
            {
                // Powerups from this constructor keep the defaults: 30% armor, 30% shields, 500%
                // ammo.
                this.powerups.Add(new Powerup(new Vector2(rand.Next((int)size.X), rand.Next((int)size.Y))));
            }
        }
       
        /// <summary>
        /// Reads a fixed line layout in order: a skipped line, file path, background path, particle
        /// path, a skipped line, then the enemy, enemy-bullet and enemy-explosion lines, a skipped
        /// line, debris, a skipped line, powerups, a skipped line, and the music name. Every entity
        /// list starts empty.
        /// </summary>
        public Map(string filename)
        {
            // The path is relative to the working directory, so "level1" opens
            // Data/Maps/level1.txt.
            StreamReader mapSource = new StreamReader("Data/Maps/" + filename + ".txt");
            mapSource.ReadLine();
            filePath = mapSource.ReadLine();
            backgroundPath = mapSource.ReadLine();
            particlePath = mapSource.ReadLine();
            mapSource.ReadLine();
            // If the file ends early, ReadLine returns null and Split throws a
            // NullReferenceException.
            enemySource = mapSource.ReadLine().Split('#');
            enemyBulletSource = mapSource.ReadLine().Split('#');
            enemyExplosionSource = mapSource.ReadLine().Split('#');
            mapSource.ReadLine();
            debrisSource = mapSource.ReadLine().Split('#');
            mapSource.ReadLine();
            powerupSource = mapSource.ReadLine().Split('#');
            mapSource.ReadLine();
            music = mapSource.ReadLine();
            mapSource.Close();
            this.particles = new List<Particle>();
            this.rand = new Random();
            this.friction = 0.01f;
            this.debris = new List<Debris>();
            this.enemyShips = new List<EnemyShip>();
            this.objectives = new List<WayPoint>();
            this.powerups = new List<Powerup>();
            this.counters = new List<Counter>();
        }
       
        /// <summary>
        /// Order matters: debris and enemies update and take bullet hits first, then waypoints,
        /// powerups and counters update, and only after that are dead or used items pruned and
        /// particles moved.
        /// </summary>
        public void Update(GameTime gametime, Ship player, TEA.Sound sound)
        {
            foreach (Debris d in debris)
            {
                // Updating the debris first rebuilds its collision rectangle at its current
                // position before bullets are tested against it.
                d.Update(gametime);
                foreach (Weapon w in player.weapons)
                {
                    foreach (Bullet b in w.bullets)
                    {
                        // A destroyed piece stays in the list until the FindAll below, so the
                        // armor > 0 guard stops later bullets in the same frame from hitting it
                        // again or scoring it twice.
                        if (d.armor > 0 && b.collision.Intersects(d.collision))
                        {
                            // Example: armor 5 and armorAttack 2 go to 3, then 1, then -1, and
                            // only that third hit scores and explodes.
                            d.armor -= w.armorAttack;
                            b.isCollided = true;
                            w.explosions.Add(new Particle(w.explosionTimer, b.pos));
                            sound.PlaySfx("ArmorHit");
                            if (d.armor <= 0)
                            {
                                AddToScore(d.pointReward, d.pos);
                                AddRadialExplosion(w, d.pos);
                                sound.PlaySfx("Explosion");
                            }
                        }
                    }
                }
            }
            int index = 0;
            foreach (EnemyShip enemy in enemyShips)
            {
                enemy.Update(gametime, player, this, sound);
                foreach (Weapon weapon in enemy.weapons)
                {
                    foreach (Bullet bullet in weapon.bullets)
                    {
                        if (bullet.collision.Intersects(player.collision))
                        {
                            // Armor is checked before shields are reduced, so the hit that drains
                            // the shields never also harms armor. With shields 5 and shieldAttack
                            // 10, shields become -5, armor stays, and the next hit goes to armor.
                            if (player.shields <= 0)
                            {
                                player.armor -= weapon.armorAttack;
                                sound.PlaySfx("ArmorHit");
                            }
                            if (player.shields > 0)
                            {
                                player.shields -= weapon.shieldAttack;
                                player.barrier.timer = 500;
                                sound.PlaySfx("ShieldHit");
                            }
                            // Shields at or below zero after the hit start the regen and
                            // shield-down timers.
                            if (player.shields <= 0)
                            {
                                player.shieldRegenTimer = player.shieldRegenRate;
                                player.shieldDownTimer = player.shieldDownTime;
                            }
                            bullet.isCollided = true;
                            weapon.explosions.Add(new Particle(weapon.explosionTimer, bullet.pos));
                        }
                    }
                }
                // Player bullets against this enemy follow the same shield-then-armor order, but
                // only while the enemy is alive.
                foreach (Weapon weapon in player.weapons)
                {
                    foreach (Bullet bullet in weapon.bullets)
                    {
                        if (enemy.armor > 0 && bullet.collision.Intersects(enemy.collision))
                        {
                            // The target is stored as an index that counts only the ships left
                            // alive, so it matches the list the FindAll calls below rebuild.
                            player.hasTarget = true;
                            player.target = index;
                            if (enemy.shields <= 0)
                            {
                                enemy.armor -= weapon.armorAttack;
                                sound.PlaySfx("ArmorHit");
                            }
                            if (enemy.shields > 0)
                            {
                                enemy.shields -= weapon.shieldAttack;
                                enemy.barrier.timer = 500;
                                sound.PlaySfx("ShieldHit");
                            }
                            if (enemy.shields <= 0)
                            {
                                enemy.shieldRegenTimer = enemy.shieldRegenRate;
                                enemy.shieldDownTimer = enemy.shieldDownTime;
                            }
                            bullet.isCollided = true;
                            weapon.explosions.Add(new Particle(weapon.explosionTimer, bullet.pos));
                            if (enemy.armor <= 0)
                            {
                                AddToScore(enemy.pointReward, enemy.pos);
                                AddRadialExplosion(weapon, enemy.pos);
                                sound.PlaySfx("Explosion");
                                // Killing the ship clears the target, so DrawStats stops showing
                                // the bars of a ship that the FindAll below removes.
                                player.hasTarget = false;
                            }
                        }
                    }
                }
                // Example: if ship 0 has died and ship 1 is alive, a hit on ship 1 stores target
                // 0, which is ship 1's place after pruning.
                if (enemy.armor > 0)
                {
                    index++;
                }
            }
            foreach (WayPoint wp in objectives)
            {
                // Waypoints and powerups test themselves against the player and set reached or
                // isPickedUp, and the pruning below acts on those flags.
                wp.Update(gametime, player);
            }
            foreach (Powerup pu in powerups)
            {
                pu.Update(gametime, player);
            }
            foreach (Counter c in counters)
            {
                c.Update(gametime);
            }
            // Pruning happens after every loop because removing from a list inside its own foreach
            // throws InvalidOperationException. Counters stay while lifetime is 20 or less.
            counters = counters.FindAll(c1 => c1.lifetime <= 20);
            powerups = powerups.FindAll(p1 => p1.isPickedUp == false);
            objectives = objectives.FindAll(w1 => w1.reached == false);
            debris = debris.FindAll(d1 => d1.armor > 0);
            enemyShips = enemyShips.FindAll(e1 => e1.armor > 0);
            // At most one particle is added per frame, and only while the player's speed is above
            // 1 and fewer than 200 particles exist.
            float speedSquared = player.speed.Y * player.speed.Y + player.speed.X * player.speed.X;
            if (Math.Sqrt(speedSquared) > 1 && particles.Count < 200)
            {
                particles.Add(new Particle(rand));
            }
            foreach (Particle p in particles)
            {
                p.Update(gametime, player);
            }
            // Particles live in screen space, so each is dropped once it leaves the open 800x600
            // screen area.
            particles = particles.FindAll(p1 => p1.pos.X > 0 && p1.pos.X < 800 && p1.pos.Y > 0 && p1.pos.Y < 600);
        }
        
        public void Draw(SpriteBatch batch, Camera camera, Font font, Ship player)
        {
            // Each world object gets the camera and draws itself offset from the screen centre.
            foreach (EnemyShip eShip in enemyShips)
            {
                eShip.Draw(camera, batch, shieldTex);
            }
            foreach (Debris d in debris)
            {
                d.Draw(batch, camera);
            }
            foreach (Powerup pu in powerups)
            {
                pu.Draw(batch, camera);
            }
            foreach (Counter c in counters)
            {
                c.Draw(batch, font, camera);
            }
        }
        
        public void DrawBackground(SpriteBatch batch, Camera camera)
        {
            // The background is stretched to the whole screen and ignores the camera, so it never
            // scrolls.
            batch.Draw(background, new Rectangle(0, 0, 800, 600), Color.White);
        }
        
        public void DrawParticles(SpriteBatch batch, Ship player)
        {
            foreach (Particle p in particles)
            {
                // Every particle uses the one shared particleTex.
                p.Draw(batch, particleTex);
            }
        }
        
        public void DrawStats(SpriteBatch batch, Ship player, Map map, Font font)
        {
            // The radar is an 80x80 square at (32,480) that covers a square of radarRange on each
            // side of the player.
            batch.Draw(radar, new Rectangle(32, 480, 80, 80), new Color(255, 255, 255, 200));
            // World units per radar pixel. Example: radarRange 400 gives 800/80 = 10, so an enemy
            // 200 units right of the player lands at 32 + (200 + 400)/10 = 92.
            float blipScale = player.radarRange * 2 / 80;
            foreach (EnemyShip e in map.enemyShips)
            {
                if (e.pos.X > player.pos.X - player.radarRange && e.pos.X < player.pos.X + player.radarRange && e.pos.Y > player.pos.Y - player.radarRange && e.pos.Y < player.pos.Y + player.radarRange)
                {
                    batch.Draw(blip, new Vector2(32 + (e.pos.X - (player.pos.X - player.radarRange)) / blipScale, 480 + (e.pos.Y - (player.pos.Y - player.radarRange)) / blipScale), new Color(255, 0, 0));
                }
            }
            foreach (WayPoint w in objectives)
            {
                if (w.pos.X > player.pos.X - player.radarRange && w.pos.X < player.pos.X + player.radarRange && w.pos.Y > player.pos.Y - player.radarRange && w.pos.Y < player.pos.Y + player.radarRange)
                {
                    // Inside radar range, only waypoints without a target get a green blip.
                    // Targeted ones draw nothing here.
                    if (w.target == null)
                    {
                        batch.Draw(blip, new Vector2(32 + (w.pos.X - (player.pos.X - player.radarRange)) / blipScale, 480 + (w.pos.Y - (player.pos.Y - player.radarRange)) / blipScale), new Color(0, 255, 0));
                    }
                }
                else
                {
                    // Out of range, a waypoint becomes an arrow drawn at the radar centre (72,520)
                    // and rotated toward it. Example: dir (0,100) gives atan2 0, so the rotation
                    // is -3.14, about half a turn.
                    Vector2 dir = w.pos - player.pos;
                    if (w.target == null)
                    {
                        // The origin y of 40 places the arrow about 40 texture pixels from its
                        // pivot. Green marks plain waypoints and red marks waypoints with a
                        // target.
                        batch.Draw(blip, new Rectangle(72, 520, 8, 8), new Rectangle(0, 0, blip.Width, blip.Height), new Color(0, 255, 0), (float)(-Math.Atan2(dir.X, dir.Y)) - 3.14f, new Vector2(blip.Width / 2, 40), SpriteEffects.None, 0f);
                    }
                    else
                    {
                        batch.Draw(blip, new Rectangle(72, 520, 8, 8), new Rectangle(0, 0, blip.Width, blip.Height), new Color(255, 0, 0), (float)(-Math.Atan2(dir.X, dir.Y)) - 3.14f, new Vector2(blip.Width / 2, 40), SpriteEffects.None, 0f);
                    }
                }
            }
            // Bars scale to 128 pixels. Example: maxArmor 200 and armor 50 give 128/200*50 = 32
            // pixels over the dark full-length backing bar.
            int barWidth = (int)(128.0f / player.maxArmor * player.armor);
            batch.Draw(statBar, new Rectangle(160, 480, 128, 16), new Color(50, 100, 50));
            batch.Draw(statBar, new Rectangle(160, 480, barWidth, 16), new Color(100, 200, 100));
            font.Draw(batch, font.small, "Armor", new Vector2(128, 480));
            barWidth = (int)(128.0f / player.maxShields * player.shields);
            batch.Draw(statBar, new Rectangle(160, 512, 128, 16), new Color(50, 50, 100));
            batch.Draw(statBar, new Rectangle(160, 512, barWidth, 16), new Color(100, 100, 200));
            font.Draw(batch, font.small, "Shields", new Vector2(128, 512));
            // The third bar shows the selected weapon's ammo and is labelled with its name, or an
            // empty label when the name is null.
            barWidth = (int)(128.0f / player.weapons[player.selectedWeapon].maxAmmo * player.weapons[player.selectedWeapon].ammo);
            batch.Draw(statBar, new Rectangle(160, 544, 128, 16), new Color(100, 100, 50));
            batch.Draw(statBar, new Rectangle(160, 544, barWidth, 16), new Color(200, 200, 100));
            font.Draw(batch, font.small, player.weapons[player.selectedWeapon].name ?? "", new Vector2(128, 544));
            // The warning appears only when a coordinate exactly equals 0 or the map size, not
            // when the player is merely near an edge.
            if (player.pos.X == 0 || player.pos.Y == 0 || player.pos.X == map.size.X || player.pos.Y == map.size.Y)
            {
                batch.Draw(boundary, new Vector2(64, 96), Color.White);
                font.Draw(batch, font.small, "Leaving Area", new Vector2(70, 100));
            }
            if (player.hasTarget == true && map.enemyShips.Count > 0)
            {
                // player.target indexes map.enemyShips, which is the pruned list after Update. Its
                // bars are 100 pixels wide at the top right.
                float barwidth = (int)(100.0f / map.enemyShips[player.target].maxArmor * map.enemyShips[player.target].armor);
                batch.Draw(statBar, new Rectangle(640, 64, 100, 10), new Color(50, 100, 50));
                batch.Draw(statBar, new Rectangle(640, 64, (int)barwidth, 10), new Color(100, 200, 100));
                barwidth = (int)(100.0f / map.enemyShips[player.target].maxShields * map.enemyShips[player.target].shields);
                batch.Draw(statBar, new Rectangle(640, 80, 100, 10), new Color(50, 50, 100));
                batch.Draw(statBar, new Rectangle(640, 80, (int)barwidth, 10), new Color(100, 100, 200));
            }
        }
        
        public void AddToScore(int val, Vector2 pos)
        {
            // The Counter shows the value at the world position where the points were earned.
            counters.Add(new Counter(val, pos));
            score += val;
        }
        
        /// <summary>
        /// Spawns four explosion particles moving up, down, right and left, each living 500 to 999.
        /// Only the first gets a random starting frame, from 0 to maxFrames inclusive.
        /// </summary>
        public void AddRadialExplosion(Weapon weapon, Vector2 pos)
        {
            weapon.explosions.Add(new Particle(500 + rand.Next(500), pos));
            // Count - 1 is the particle just added, because List.Add appends to the end.
            weapon.explosions[weapon.explosions.Count - 1].speed = new Vector2(0, -1);
            weapon.explosions[weapon.explosions.Count - 1].animation.frame = rand.Next(weapon.explosions[weapon.explosions.Count - 1].animation.maxFrames + 1);
            weapon.explosions.Add(new Particle(500 + rand.Next(500), pos));
            weapon.explosions[weapon.explosions.Count - 1].speed = new Vector2(0, 1);
            weapon.explosions.Add(new Particle(500 + rand.Next(500), pos));
            weapon.explosions[weapon.explosions.Count - 1].speed = new Vector2(1, 0);
            weapon.explosions.Add(new Particle(500 + rand.Next(500), pos));
            weapon.explosions[weapon.explosions.Count - 1].speed = new Vector2(-1, 0);
        }
    }

    /// <summary>
    /// A pulsing pickup that restores the player's armor, shields and every weapon's ammo by
    /// percentages of their maximums.
    /// </summary>
    public class Powerup
    {
        public string name;
        public string texPath;
        public Texture2D tex;
        public Vector2 pos;
        public Rectangle collision;
        public int upHealth;
        public int upShields;
        public int upAmmo;
        public int upSpeed;
        public int effectTimer;
        public bool isTemp;
        public float rot;
        public float scale;
        public float scaleRate;
        public bool isPickedUp;
        
        public Powerup(Vector2 position)
        {
            this.scale = 1.0f;
            this.scaleRate = 0.01f;
            this.pos = position;
            this.upHealth = 30;
            this.upAmmo = 500;
            this.upShields = 30;
        }
        
        /// <summary>
        /// Scans Data/Database/Powerups.txt after one header line for the line whose first field
        /// equals filename. Fields are name, texture path, isTemp, then the health, shield, ammo
        /// and speed percentages. If no line matches, ReadLine eventually returns null and Split
        /// throws.
        /// </summary>
        public Powerup(string filename, Vector2 position)
        {
            this.scale = 1.0f;
            this.scaleRate = 0.01f;
            this.pos = position;
            StreamReader inFile = new StreamReader("Data/Database/Powerups.txt");
            inFile.ReadLine();
            string[] source = inFile.ReadLine().Split('#');
            while (source[0] != filename)
            {
                source = inFile.ReadLine().Split('#');
            }
            name = source[0];
            texPath = source[1];
            isTemp = bool.Parse(source[2]);
            upHealth = Int32.Parse(source[3], CultureInfo.InvariantCulture);
            upShields = Int32.Parse(source[4], CultureInfo.InvariantCulture);
            upAmmo = Int32.Parse(source[5], CultureInfo.InvariantCulture);
            upSpeed = Int32.Parse(source[6], CultureInfo.InvariantCulture);
            inFile.Close();
        }
        
        /// <summary>
        /// Scale changes by 0.01 per update and reverses after passing 1.1 or 0.9, so it swings
        /// about 0.9 to 1.1. The collision box is tex-sized and centred on pos.
        /// </summary>
        public void Update(GameTime gametime, Ship player)
        {
            this.scale = this.scale + this.scaleRate;
            if (this.scale > 1.1f || this.scale < 0.9f)
            {
                this.scaleRate = this.scaleRate * -1;
            }
            this.collision = new Rectangle((int)this.pos.X - tex.Width / 2, (int)this.pos.Y - tex.Height / 2, tex.Width, tex.Height);
            if (this.collision.Intersects(player.collision))
            {
                // Map prunes picked-up powerups later in the same Update, so the bonus is applied
                // once.
                this.isPickedUp = true;
                // Example: maxArmor 200 and upHealth 30 add 60, capped at maxArmor. With upAmmo
                // 500, any weapon refills to maxAmmo.
                player.armor = player.armor + (int)(player.maxArmor / 100.0f * this.upHealth);
                if (player.armor > player.maxArmor)
                {
                    player.armor = player.maxArmor;
                }
                player.shields = player.shields + (int)(player.maxShields / 100.0f * this.upShields);
                if (player.shields > player.maxShields)
                {
                    player.shields = player.maxShields;
                }
                foreach (Weapon w in player.weapons)
                {
                    w.ammo = w.ammo + (int)(w.maxAmmo / 100.0f * this.upAmmo);
                    if (w.ammo > w.maxAmmo)
                    {
                        w.ammo = w.maxAmmo;
                    }
                }
            }
        }
        
        public void Draw(SpriteBatch batch, Camera camera)
        {
            // Drawn centred on its position, with its rotation and pulsing scale, using the same
            // camera offset as the other world objects.
            batch.Draw(this.tex, new Vector2(400 + this.pos.X - camera.pos.X, 300 + this.pos.Y - camera.pos.Y), new Rectangle(0, 0, tex.Width, tex.Height), Color.White, this.rot, new Vector2(tex.Width / 2, tex.Height / 2), this.scale, SpriteEffects.None, 0);
        }
    }

    /// <summary>
    /// Holds a player's ship, credits and play-time totals. gametime must be set before each
    /// SetTime call.
    /// </summary>
    public class SaveFile
    {
        public int gametime;
        public int credits;
        public Ship ship;
        public int hours_played;
        public int minutes_played;
        public int seconds_played;
        
        public SaveFile()
        {
        }
        
        public void SetTime()
        {
            // gametime is added to all three fields, so each holds an elapsed total in the same
            // unit as gametime. Seconds wrap past 60 * 1000 and minutes past 60 * 60 * 1000, as in
            // Menu.UpdateTimer, while hours never wrap.
            seconds_played += gametime;
            // Example: seconds_played 59,500 plus gametime 1,000 gives 60,500, which is over
            // 60,000, so it becomes 500.
            if (seconds_played > 60 * 1000)
            {
                seconds_played -= 60 * 1000;
            }
            minutes_played += gametime;
            if (minutes_played > 60 * 60 * 1000)
            {
                minutes_played -= 60 * 60 * 1000;
            }
            hours_played += gametime;
        }
    }

    /// <summary>
    /// A slowly spinning obstacle that player bullets can destroy for points.
    /// </summary>
    public class Debris : Sprite
    {
        public float turnSpeed;
        public Vector2 speed;
        
        /// <summary>
        /// turnSpeed gets a random size below 0.0125 and a random sign from the test draw, and the
        /// piece starts at rest at a random point inside map.size.
        /// </summary>
        public Debris(Map map)
        {
            float test = (float)map.rand.NextDouble();
            if (test > 0.5)
            {
                turnSpeed = -0.025f * (float)(map.rand.NextDouble() * 0.5);
            }
            if (test < 0.5)
            {
                turnSpeed = 0.025f * (float)(map.rand.NextDouble() * 0.5);
            }
            speed = new Vector2(0, 0);
            pos = new Vector2(map.rand.Next((int)map.size.X), map.rand.Next((int)map.size.Y));
            armor = 5;
        }
        
        /// <summary>
        /// Same spin setup, but the piece is placed at the given position and set to reward 5
        /// points.
        /// </summary>
        public Debris(Map map, Vector2 position)
        {
            float test = (float)map.rand.NextDouble();
            if (test > 0.5)
            {
                turnSpeed = -0.025f * (float)(map.rand.NextDouble() * 0.5);
            }
            if (test < 0.5)
            {
                turnSpeed = 0.025f * (float)(map.rand.NextDouble() * 0.5);
            }
            speed = new Vector2(0, 0);
            pos = position;
            pointReward = 5;
            armor = 5;
        }
        
        public void Update(GameTime gametime)
        {
            rot = rot + turnSpeed;
            // A positive spin wraps back to 0 after passing 6.28, about one full turn.
            if (rot > 6.28)
            {
                rot = 0;
            }
            // Rebuilt every update so the bullet tests in Map.Update use the current position. It
            // needs tex to be set.
            collision = new Rectangle((int)(pos.X - tex.Width / 2), (int)(pos.Y - tex.Height / 2), tex.Width, tex.Height);
        }
        
        public void Draw(SpriteBatch batch, Camera camera)
        {
            // Rotates around the texture centre, using the same screen-centre camera offset as the
            // other world objects.
            batch.Draw(this.tex, new Vector2(400 + this.pos.X - camera.pos.X, 300 + this.pos.Y - camera.pos.Y), new Rectangle(0, 0, tex.Width, tex.Height), Color.White, rot, new Vector2(tex.Width / 2, tex.Height / 2), 1.0f, SpriteEffects.None, 0);
        }
    }
}
