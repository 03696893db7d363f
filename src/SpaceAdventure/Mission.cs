/*
 * Describes a mission: its objective type and target, reward, map and briefing, built either from
 * given values or from the matching record in Data/Database/Missions.txt. Update advances three
 * millisecond counters and then sets isComplete once the target for the objective type is met,
 * reading the map's objective and enemy lists or the point total. Draw shows time and points,
 * shows the objective text for the first seconds, and shows a results screen once the mission is
 * complete. Draw is also where the score is copied into currentPoints, so the EarnPoints check in
 * Update uses the score from the latest Draw.
 */
namespace SpaceAdventure
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using global::System;
    using global::System.Globalization;
    using global::System.IO;

    public class Mission
    {
        public string[] briefing;
        public int currentPoints;
        public int currentTime;
        public int difficulty;
        public int hours;
        public bool isActive;
        public bool isComplete;
        public bool isVr;
        public string levelMap;
        public int minutes;
        public string name;
        public string objective;
        public int objectiveNeeded;
        public ObjectiveType objectiveType;
        public int rewardCredits;
        public int seconds;
        public int timer;

        /// <summary>
        /// Type codes map 0 to Survive, 1 to WayPoint, 2 to KillEnemies and 3 to EarnPoints, and
        /// any other code leaves the enum default, Survive. The map is fixed to TrainingZone, and
        /// objective and briefing stay null.
        /// </summary>
        public Mission(string filename, int type, int needed, int credits)
        {
            this.name = filename;
            this.timer = 0;
            this.levelMap = "TrainingZone";
            this.difficulty = 1;
            this.objectiveNeeded = needed;
            this.rewardCredits = credits;
            if (type == 0)
            {
                this.objectiveType = ObjectiveType.Survive;
            }
            if (type == 1)
            {
                this.objectiveType = ObjectiveType.WayPoint;
            }
            if (type == 2)
            {
                this.objectiveType = ObjectiveType.KillEnemies;
            }
            if (type == 3)
            {
                this.objectiveType = ObjectiveType.EarnPoints;
            }
        }

        public Mission(string filename)
        {
            // Skips the header line, then scans '#'-separated records until the first field equals
            // filename. If no record matches, ReadLine returns null at end of file and the Split
            // call throws.
            StreamReader reader = new StreamReader("Data/Database/Missions.txt");
            reader.ReadLine();
            string[] line = reader.ReadLine().Split('#');
            while (line[0] != filename)
                line = reader.ReadLine().Split('#');
            this.name = line[0];
            // Fields in order: name, map, type code, difficulty, needed amount, reward credits, VR
            // flag ("True"/"False"), objective text, and briefing lines joined by '&'.
            this.levelMap = line[1];

            if (Convert.ToInt32(line[2]) == 0)
                this.objectiveType = ObjectiveType.Survive;
           
            if (Convert.ToInt32(line[2]) == 1)
                this.objectiveType = ObjectiveType.WayPoint;
            
            if (Convert.ToInt32(line[2]) == 2)
                this.objectiveType = ObjectiveType.KillEnemies;
            
            if (Convert.ToInt32(line[2]) == 3)
                this.objectiveType = ObjectiveType.EarnPoints;
                        
            this.difficulty = Convert.ToInt32(line[3]);
            this.objectiveNeeded = Convert.ToInt32(line[4]);
            this.rewardCredits = Convert.ToInt32(line[5]);
            this.isVr = Convert.ToBoolean(line[6]);
            this.objective = line[7];
            this.briefing = line[8].Split('&');
            reader.Close();
        }

        public void Draw(SpriteBatch batch, Font font, System system, int score, Texture2D boundary)
        {
            batch.Draw(boundary, new Vector2(64f, 32f), Color.White);
            // minutes holds milliseconds wrapped at one hour and seconds holds milliseconds
            // wrapped at one minute. After 125000 ms this shows 125000/60000 = 2 and 5000/1000 =
            // 5, printed as "2:5" with no zero padding.
            font.Draw(batch, font.small, "Time: " + (this.minutes / 60000) + ":" + (this.seconds / 1000), new Vector2(74f, 36f));
            this.currentPoints = score;
            batch.Draw(boundary, new Vector2(64f, 64f), Color.White);
            font.Draw(batch, font.small, "Points: " + this.currentPoints, new Vector2(74f, 68f));

            // hours is total elapsed milliseconds, so the objective banner shows only during the
            // first 5000 ms.
            if (!this.isComplete && (this.hours <= 5000))
                font.Draw(batch, font.xLarge, this.objective ?? "", new Vector2(128f, 160f));

            if (this.isComplete)
            {
                batch.Draw(system.windowTex, new Rectangle(0, 0, 800, 600), Color.White);
                font.Draw(batch, font.large, "Mission Complete!", new Vector2(64f, 64f));

                if (!this.isVr)
                {
                    font.Draw(batch, font.medium, "Credits Awarded: " + this.rewardCredits, new Vector2(64f, 128f));
                    font.Draw(batch, font.medium, "Points Earned: " + this.currentPoints, new Vector2(64f, 160f));
                    // Total is points plus reward, so 340 points and 500 credits shows 840.
                    font.Draw(batch, font.medium, "Total Credits Earned: " + (this.currentPoints + this.rewardCredits), new Vector2(64f, 224f));
                    font.Draw(batch, font.medium, "Press Start To Finish", new Vector2(64f, 288f));
                }
                else
                {
                    // VR missions pay half the reward using integer division, so 501 credits
                    // becomes 250.
                    font.Draw(batch, font.medium, "Credits Awarded: " + (this.rewardCredits / 2), new Vector2(64f, 128f));
                    font.Draw(batch, font.medium, "Points Earned: " + this.currentPoints, new Vector2(64f, 160f));
                    font.Draw(batch, font.medium, "Total Credits Earned: " + (this.currentPoints + (this.rewardCredits / 2)), new Vector2(64f, 224f));
                    font.Draw(batch, font.medium, "Press Start To Finish", new Vector2(64f, 288f));
                }
            }
        }

        public void Update(GameTime gametime, PlayerIndex pIndex, Map map, SpaceAdventure.System system)
        {
            UpdateTimer(gametime);
            // currentTime is total milliseconds, so a Survive target of 60000 means surviving one
            // minute.
            this.currentTime = this.hours;

            if ((this.objectiveType == ObjectiveType.Survive) && (this.currentTime >= this.objectiveNeeded))
                this.isComplete = true;

            // WayPoint and KillEnemies finish when the map's list is empty, and nothing here sets
            // isComplete back to false.
            if ((this.objectiveType == ObjectiveType.WayPoint) && (map.objectives.Count <= 0))
                this.isComplete = true;

            if ((this.objectiveType == ObjectiveType.KillEnemies) && (map.enemyShips.Count <= 0))
                this.isComplete = true;

            // currentPoints is only refreshed in Draw, so this uses the score passed to the last
            // Draw call.
            if ((this.objectiveType == ObjectiveType.EarnPoints) && (this.currentPoints >= this.objectiveNeeded))
                this.isComplete = true;
        }

        public void UpdateTimer(GameTime gametime)
        {
            // ElapsedGameTime.Milliseconds is only the milliseconds part of the frame's TimeSpan
            // (0–999), so each counter gains that part per frame.
            this.seconds += gametime.ElapsedGameTime.Milliseconds;
            // The wrap subtracts once and only above 60000, so a value of exactly 60000 stays
            // until the next frame.
            if (this.seconds > 60000)
                this.seconds -= 60000;

            this.minutes += gametime.ElapsedGameTime.Milliseconds;
            if (this.minutes > 3600000)
                this.minutes -= 3600000;

            // hours never wraps and keeps the whole elapsed time.
            this.hours += gametime.ElapsedGameTime.Milliseconds;
        }

        public enum ObjectiveType
        {
            Survive,
            WayPoint,
            KillEnemies,
            EarnPoints
        }
    }
}
