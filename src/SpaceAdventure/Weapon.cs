/*
 * Describes a ship weapon: its stats, either defaults or loaded by name from
 * Data/Database/Weapons.txt, plus the live bullets and explosion particles it owns. Update moves
 * every bullet and particle, then drops bullets that reached their range or collided and particles
 * whose timer ran out. Draw and DrawParticles render what is left with bulletTex and explosionTex.
 * The constructors store only the texture paths, so the textures themselves are assigned
 * elsewhere.
 */
namespace SpaceAdventure
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;

    public class Weapon
    {
        public float range;
        public int ammo;
        public int armorAttack;
        public List<Bullet> bullets;
        public string bulletTexPath;
        public Texture2D bulletTex;
        public int coolDown;
        public List<Particle> explosions;
        public int explosionTimer;
        public string explosionTexPath;
        public Texture2D explosionTex;
        public int maxAmmo;
        public string name;
        public int numShots;
        public string shootSound;
        public int shieldAttack;
        public float speed;
        public int timer;

        /// <summary>
        /// Name, texture paths, sound, numShots and speed keep their type defaults (null or 0).
        /// </summary>
        public Weapon()
        {
            this.bullets = new List<Bullet>();
            this.explosions = new List<Particle>();
            this.range = 300f;
            this.maxAmmo = 1000;
            this.ammo = this.maxAmmo;
            this.coolDown = 80;
            this.shieldAttack = 1;
            this.armorAttack = 1;
            this.explosionTimer = 200;
        }

        public Weapon(string filename)
        {
            this.bullets = new List<Bullet>();
            this.explosions = new List<Particle>();
            StreamReader reader = new StreamReader("Data/Database/Weapons.txt");
            reader.ReadLine();
            // Skips the header, then scans '#'-separated records for a first field equal to
            // filename. If none matches, ReadLine returns null and Split throws.
            string[] line = reader.ReadLine().Split('#');
            while (line[0] != filename)
                line = reader.ReadLine().Split('#');
            // Field order: name, bullet texture, explosion texture, shots, range, speed, max ammo,
            // cooldown, shield attack, armor attack, explosion timer, shoot sound.
            this.name = line[0];
            this.bulletTexPath = line[1];
            this.explosionTexPath = line[2];
            this.numShots = int.Parse(line[3], CultureInfo.InvariantCulture);
            // Range and speed are parsed as integers and widened to float, so "300.5" fails to
            // parse.
            this.range = int.Parse(line[4], CultureInfo.InvariantCulture);
            this.speed = int.Parse(line[5], CultureInfo.InvariantCulture);
            this.maxAmmo = int.Parse(line[6], CultureInfo.InvariantCulture);
            this.ammo = this.maxAmmo;
            this.coolDown = int.Parse(line[7], CultureInfo.InvariantCulture);
            this.shieldAttack = int.Parse(line[8], CultureInfo.InvariantCulture);
            this.armorAttack = int.Parse(line[9], CultureInfo.InvariantCulture);
            this.explosionTimer = int.Parse(line[10], CultureInfo.InvariantCulture);
            this.shootSound = line[11];
            reader.Close();
        }

        public void Draw(SpriteBatch batch, Camera camera)
        {
            foreach (Bullet bullet in this.bullets)
                bullet.Draw(batch, camera, this.bulletTex);
        }

        public void DrawParticles(SpriteBatch batch, Camera camera)
        {
            foreach (Particle particle in this.explosions)
                particle.Draw(batch, camera, this.explosionTex, true);
        }

        public void Update(GameTime gametime, Ship player, Map map)
        {
            // Bullets move before the filters run, so a bullet that reaches its range this frame
            // is dropped in the same frame.
            foreach (Bullet bullet in this.bullets)
                bullet.Update(gametime, this.bulletTex);

            foreach (Particle particle in this.explosions)
                particle.Update(gametime);

            this.bullets = this.bullets.FindAll(delegate(Bullet b1)
            {
                // FindAll builds a new list that keeps bullets whose rangeTimer is strictly below
                // range. With range 300, a bullet at 300 is removed.
                return b1.rangeTimer < this.range;
            });

            this.bullets = this.bullets.FindAll(delegate(Bullet b1)
            {
                return !b1.isCollided;
            });

            this.explosions = this.explosions.FindAll(delegate(Particle p1)
            {
                // Particles stay only while their timer is above zero.
                return p1.timer > 0;
            });
        }
    }
}
