// Stands in for XNA 3.1 on a machine without it: the game loop. It has no window; a frame is
// Update then Draw at a fixed step, and the texts a frame draws are printed to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime;

        public GameTime(TimeSpan elapsed)
        {
            ElapsedGameTime = elapsed;
        }
    }

    public class GameWindow
    {
        public string Title;
    }

    public class GameComponent
    {
        public Game Game;

        public GameComponent(Game game)
        {
            Game = game;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class GameComponentCollection : List<GameComponent>
    {
    }

    public class GraphicsDeviceManager
    {
        public bool IsFullScreen;
        public GraphicsDevice GraphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            GraphicsDevice = game.GraphicsDevice;
        }

        /// <summary>
        /// ApplyChanges does nothing here. In XNA it applies pending settings, such as
        /// IsFullScreen, to the graphics device.
        /// </summary>
        public void ApplyChanges()
        {
        }
    }

    public class Game : IDisposable
    {
        // One frame is a sixtieth of a second, so Milliseconds is 16.
        static readonly TimeSpan step = TimeSpan.FromTicks(166667);

        public GameWindow Window = new GameWindow();
        public ContentManager Content = new ContentManager(null, "");
        public GameComponentCollection Components = new GameComponentCollection();
        public GraphicsDevice GraphicsDevice = new GraphicsDevice();
        bool exiting;

        public void Run()
        {
            Initialize();
            Script script = new Script(Console.In);
            List<string> printed = null;
            TimeSpan total = TimeSpan.Zero;
            while (!exiting && script.NextFrame())
            {
                total += step;
                GameTime time = new GameTime(step);
                Update(time);
                GraphicsDevice.drawnTexts.Clear();
                GraphicsDevice.lastText = null;
                Draw(time);
                List<string> texts = GraphicsDevice.drawnTexts;
                if (printed == null || !printed.SequenceEqual(texts))
                {
                    Console.WriteLine("--- " + total.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture) + " ---");
                    foreach (string text in texts)
                    {
                        Console.WriteLine(text);
                    }
                    printed = new List<string>(texts);
                }
            }
            UnloadContent();
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Every component is updated in list order. XNA's Game.Update skips components that are
        /// not Enabled and orders the rest by UpdateOrder, neither of which this stub's
        /// GameComponent has.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
            {
                component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Content.Dispose();
        }
    }
}
