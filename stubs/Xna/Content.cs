// Stands in for XNA 3.1 on a machine without it: content loading. Textures are read from
// <RootDirectory>/<name>.png and fonts from their .spritefont description.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using StbImageSharp;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }

    public class ContentManager : IDisposable
    {
        public string RootDirectory;
        public IServiceProvider ServiceProvider;
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public T Load<T>(string assetName)
        {
            object asset;
            if (loaded.TryGetValue(assetName, out asset))
                return (T)asset;
            if (typeof(T) == typeof(Texture2D))
                asset = LoadTexture(Find(assetName, ".png"));
            else if (typeof(T) == typeof(SpriteFont))
                asset = LoadFont(Find(assetName, ".spritefont"));
            else
                throw new ContentLoadException("No reader for " + typeof(T).Name + " asset " + assetName);
            loaded[assetName] = asset;
            return (T)asset;
        }

        string Find(string assetName, string extension)
        {
            string path = Path.Combine(RootDirectory, assetName + extension);
            if (!File.Exists(path))
                throw new ContentLoadException("File not found: " + path);
            return path;
        }

        static Texture2D LoadTexture(string path)
        {
            ImageResult image;
            using (FileStream stream = File.OpenRead(path))
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            Color[] pixels = new Color[image.Width * image.Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color(image.Data[i * 4], image.Data[i * 4 + 1], image.Data[i * 4 + 2], image.Data[i * 4 + 3]);
            }
            return new Texture2D(image.Width, image.Height, pixels);
        }

        // Nothing is drawn here, so the description is only read to see that it is one.
        static SpriteFont LoadFont(string path)
        {
            if (XDocument.Load(path).Root.Element("Asset") == null)
                throw new ContentLoadException("Not a font description: " + path);
            return new SpriteFont();
        }

        /// <summary>
        /// Unload here only empties the cache. XNA's ContentManager.Unload also disposes every
        /// loaded asset that is IDisposable.
        /// </summary>
        public void Unload()
        {
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }
}
