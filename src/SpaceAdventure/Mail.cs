/*
 * Loads a message from a text file under Data/Mail into a list of lines, tracks whether it has
 * been read, and draws those lines in a column on screen.
 */
namespace SpaceAdventure
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;

    public class Mail
    {
        public bool isRead;
        public List<string> lines;
        public string name;

        public Mail()
        {
        }

        public Mail(string filename)
        {
            this.isRead = false;
            this.lines = new List<string>();
            this.name = filename;
            // The name gets the folder and ".txt" added, so "Intro" opens Data/Mail/Intro.txt, and
            // every line is kept in order, empty ones included.
            StreamReader reader = new StreamReader("Data/Mail/" + filename + ".txt");
            while (!reader.EndOfStream)
                this.lines.Add(reader.ReadLine());
            reader.Close();
        }

        public void Draw(SpriteBatch batch, Font font)
        {
            int pos = 0;
            foreach (string line in this.lines)
            {
                // Lines start at y=96 and each one sits 32 pixels lower, so the third line (pos 2)
                // is drawn at y=160.
                font.Draw(batch, font.medium, line ?? "", new Vector2(64f, 96 + 32 * pos));
                pos++;
            }
        }

        public void Update(GameTime gametime)
        {
        }
    }
}
