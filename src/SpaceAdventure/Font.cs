/*
 * Draws text as a translucent black copy offset by (2, 2), then the same text in the stored color
 * on top, which gives a drop shadow. The four SpriteFont fields are not set in this class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceAdventure
{
    public class Font
    {
        public SpriteFont small;
        public SpriteFont medium;
        public SpriteFont large;
        public SpriteFont xLarge;
        public Color color;

        public Font()
        {
        }

        public Font(Color newColor)
        {
            color = newColor;
        }

        public void Draw(SpriteBatch batch, SpriteFont font, string input, Vector2 pos)
        {
            batch.DrawString(font, input, pos + new Vector2(2, 2), new Color(0, 0, 0, 150));
            batch.DrawString(font, input, pos, color);
        }
    }
}
