/*
 * Holds player-wide state (credits, selected ship, window and cursor textures) and reads and
 * writes numbered save slots as SavedGames/system_N.tea inside the storage container. Save writes
 * a fixed order of lines: play time, credits, ship, '#'-joined mission names and their VR flags,
 * store ships, owned ships, mail names and read flags, difficulty name and value, then the screen
 * rectangle. Load reads that same order back, rebuilding missions, ships and mail by name from
 * their data files, and writes difficulty and screen size into Main's static fields. LoadSaveFiles
 * reads only the opening lines of slots 0 to 7 for a slot list, so all three methods must agree on
 * the line order.
 */
namespace SpaceAdventure
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Storage;
    using StarCross;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;

    public class System
    {
        public int credits;
        public List<SaveFile> saveFiles;
        public Texture2D windowTex;
        public Texture2D cursorTex;
        public string selectedShip;

        public System()
        {
            this.saveFiles = new List<SaveFile>();
            this.selectedShip = "Beam";
        }

        public void DrawCursor(SpriteBatch batch, Rectangle size)
        {
            // An alpha of 150 out of 255 makes the cursor partly see-through, stretched over the
            // size rectangle.
            batch.Draw(this.cursorTex, size, new Color(255, 255, 255, 150));
        }

        public void Save(int pos, ref StorageContainer container, StorageDeviceManager deviceManager, Menu menu, List<Mission> missions, List<Ship> ships, List<Mail> mails, List<Ship> storeShips)
        {
            // container is passed by ref, so the caller's variable receives the opened container.
            using (container = deviceManager.Device.OpenContainer(Main.storagePath))
            {
                string path = Path.Combine(container.Path, "SavedGames/");
                Directory.CreateDirectory(path);
                using StreamWriter writer = new StreamWriter(path + "system_" + pos + ".tea");
                writer.WriteLine(menu.seconds_played);
                writer.WriteLine(menu.minutes_played);
                writer.WriteLine(menu.hours_played);
                writer.WriteLine(this.credits);
                writer.WriteLine(this.selectedShip);
                // Each list is joined with '#' and the trailing separator is removed, so A and B
                // give "A#B#" and then "A#B". For an empty list, Remove(-1, 1) throws
                // ArgumentOutOfRangeException.
                string text = "";
                foreach (Mission mission in missions)
                {
                    text = text + mission.name + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                text = "";
                foreach (Mission mission2 in missions)
                {
                    // Booleans are written as "True" or "False", which bool.Parse accepts in Load.
                    text = text + mission2.isVr + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                text = "";
                foreach (Ship ship in storeShips)
                {
                    text = text + ship.name + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                text = "";
                foreach (Ship ship2 in ships)
                {
                    text = text + ship2.name + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                text = "";
                foreach (Mail mail in mails)
                {
                    text = text + mail.name + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                text = "";
                foreach (Mail mail2 in mails)
                {
                    text = text + mail2.isRead + "#";
                }
                text = text.Remove(text.Length - 1, 1);
                writer.WriteLine(text);
                // The enum is written by its name, which Load matches against "Rookie", "Pilot"
                // and "Lancer".
                writer.WriteLine(Main.currentDifficulty);
                // Invariant culture fixes '.' as the decimal point, which matches the invariant
                // float.Parse in Load.
                writer.WriteLine(Main.difficulty.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Main.screenSize.X);
                writer.WriteLine(Main.screenSize.Y);
                writer.WriteLine(Main.screenSize.Width);
                writer.WriteLine(Main.screenSize.Height);
                writer.Close();
                container.Dispose();
            }
        }

        /// <summary>
        /// The lists and menu are passed by ref and replaced with new objects, so the caller sees
        /// the loaded state.
        /// </summary>
        public void Load(int pos, ref StorageContainer container, StorageDeviceManager deviceManager, ref List<Mission> missions, ref Menu menu, ref List<Ship> storeShips, ref List<Mail> mails, ref List<Ship> ships)
        {
            using (container = deviceManager.Device.OpenContainer(Main.storagePath))
            {
                string path = Path.Combine(container.Path, "SavedGames/");
                Directory.CreateDirectory(path);
                using StreamReader reader = new StreamReader(path + "system_" + pos + ".tea");
                menu.seconds_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                menu.minutes_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                menu.hours_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);

                this.credits = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                this.selectedShip = reader.ReadLine();
                missions = new List<Mission>();
                string[] missionNames = reader.ReadLine().Split('#');

                // Each saved name is looked up again in Missions.txt, so all mission data except
                // the VR flag comes from the database, not the save.
                foreach (string missionName in missionNames)
                    missions.Add(new Mission(missionName));

                string[] missionVr = reader.ReadLine().Split('#');
                // VR flags pair with missions by position, so the two lines must have the same
                // count.
                for (int i = 0; i < missionVr.Length; i++)
                    missions[i].isVr = bool.Parse(missionVr[i]);

                storeShips = new List<Ship>();
                string[] shipNames = reader.ReadLine().Split('#');

                foreach (string shipName in shipNames)
                    storeShips.Add(new Ship(shipName));

                ships = new List<Ship>();
                string[] playerShipNames = reader.ReadLine().Split('#');

                foreach (string shipName in playerShipNames)
                    ships.Add(new Ship(shipName));

                mails = new List<Mail>();
                string[] mailNames = reader.ReadLine().Split('#');

                foreach (string mailName in mailNames)
                    mails.Add(new Mail(mailName));

                mailNames = reader.ReadLine().Split('#');
                // The loop runs over mails.Count, so a flags line with fewer entries than mail
                // names throws IndexOutOfRangeException.
                for (int i = 0; i < mails.Count; i++)
                    mails[i].isRead = bool.Parse(mailNames[i]);

                // A name that matches none of the three cases leaves currentDifficulty unchanged.
                string difficulty = reader.ReadLine();

                if (difficulty == "Rookie")
                    Main.currentDifficulty = Main.Difficulty.Rookie;

                if (difficulty == "Pilot")
                    Main.currentDifficulty = Main.Difficulty.Pilot;

                if (difficulty == "Lancer")
                    Main.currentDifficulty = Main.Difficulty.Lancer;

                Main.difficulty = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                Main.screenSize.X = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                Main.screenSize.Y = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                Main.screenSize.Width = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                Main.screenSize.Height = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);

                reader.Close();
                container.Dispose();
            }
        }

        /// <summary>
        /// Builds a summary for each of the 8 slots, reading play time and credits from every file
        /// that exists.
        /// </summary>
        public void LoadSaveFiles(ref StorageContainer container, StorageDeviceManager deviceManager)
        {
            int pos = 0;
            this.saveFiles = new List<SaveFile>();
            for (pos = 0; pos < 8; pos++)
            {
                try
                {
                    // The entry is added before anything is opened, so saveFiles[pos] always
                    // matches slot pos even when reading fails.
                    this.saveFiles.Add(new SaveFile());
                    using (container = deviceManager.Device.OpenContainer(Main.storagePath))
                    {
                        string path = Path.Combine(container.Path, "SavedGames/");
                        Directory.CreateDirectory(path);
                        using StreamReader reader = new StreamReader(path + "system_" + pos + ".tea");
                        this.saveFiles[pos].seconds_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                        this.saveFiles[pos].minutes_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                        this.saveFiles[pos].hours_played = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                        // gametime takes the hours_played value.
                        this.saveFiles[pos].gametime = this.saveFiles[pos].hours_played;
                        this.saveFiles[pos].credits = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                        // Skips seven lines: ship, mission names, VR flags, store ships, owned
                        // ships, mail names and read flags.
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.Close();
                        container.Dispose();
                    }
                }
                catch
                {
                    // Any failure, such as a missing slot file, zeroes gametime and credits;
                    // fields parsed before the failure keep their values.
                    this.saveFiles[pos].gametime = 0;
                    this.saveFiles[pos].credits = 0;
                }
            }
        }
    }
}
