// Stands in for XNA 3.1 on a machine without it: graphics. Nothing is drawn; SpriteBatch records
// the texts a frame draws inside the 800x600 target so that the game loop can print them.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public enum SpriteEffects
    {
        None
    }

    public class GraphicsDevice
    {
        internal List<string> drawnTexts = new List<string>();
        // The text of the last draw, or null where that draw was the second of a pair.
        internal string lastText;

        public void SetRenderTarget(int index, RenderTarget2D target)
        {
        }

        public void Clear(Color color)
        {
        }
    }

    public class Texture2D
    {
        public int Width;
        public int Height;
        internal Color[] pixels;

        public Texture2D(int width, int height, Color[] data)
        {
            Width = width;
            Height = height;
            pixels = data;
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Array.Copy(pixels, data, Math.Min(pixels.Length, data.Length));
        }
    }

    public class RenderTarget2D
    {
        Texture2D texture;

        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
        {
            texture = new Texture2D(width, height, new Color[width * height]);
        }

        public Texture2D GetTexture()
        {
            return texture;
        }
    }

    public class SpriteFont
    {
    }

    public class SpriteBatch
    {
        GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void End()
        {
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            // The second of two like draws in a row is the text over its own drop shadow.
            bool second = text == device.lastText;
            device.lastText = second ? null : text;
            if (second || position.X < 0 || position.X >= 800 || position.Y < 0 || position.Y >= 600)
                return;
            device.drawnTexts.Add(text);
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation,
                         Vector2 origin, float scale, SpriteEffects effects, float depth)
        {
        }

        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color, float rotation,
                         Vector2 origin, SpriteEffects effects, float depth)
        {
        }
    }
}
