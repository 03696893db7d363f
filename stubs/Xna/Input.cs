// Stands in for XNA 3.1 on a machine without it: input. The keys and buttons held come from a
// step script on standard input, a step a line (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Space,
        Enter,
        Escape,
        Up,
        Down,
        Left,
        Right,
        RightControl,
        Delete
    }

    public enum Buttons
    {
        Start,
        A,
        B,
        X,
        Back,
        RightTrigger,
        LeftStick,
        RightStick
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        HashSet<Keys> held;

        /// <summary>
        /// The state keeps the shared set rather than a copy, so an old KeyboardState answers with
        /// the keys held now. XNA's KeyboardState is a snapshot taken when GetState is called.
        /// </summary>
        internal KeyboardState(HashSet<Keys> keys)
        {
            held = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return held != null && held.Contains(key);
        }
    }

    public static class Keyboard
    {
        internal static HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(held);
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Start;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
        public Vector2 Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadThumbSticks ThumbSticks;
        HashSet<Buttons> held;

        internal GamePadState(HashSet<Buttons> buttons)
        {
            IsConnected = buttons != null;
            held = buttons;
            Buttons = new GamePadButtons();
            Buttons.Start = IsButtonDown(Input.Buttons.Start) ? ButtonState.Pressed : ButtonState.Released;
            // ThumbSticks stay at zero, and Buttons fills only Start, where XNA reports stick
            // positions and every button. IsButtonDown reads the live shared set, not a snapshot.
            ThumbSticks = new GamePadThumbSticks();
        }

        public bool IsButtonDown(Buttons button)
        {
            return held != null && held.Contains(button);
        }
    }

    public static class GamePad
    {
        internal static HashSet<Buttons> held = new HashSet<Buttons>();

        // Pad One is connected; the others are not.
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState(playerIndex == PlayerIndex.One ? held : null);
        }
    }

    /// <summary>
    /// Reads the step script and sets what Keyboard and GamePad hold frame by frame.
    /// </summary>
    internal class Script
    {
        const int restFrames = 40;
        TextReader input;
        int holdFrames;
        int restLeft = restFrames;

        public Script(TextReader reader)
        {
            input = reader;
        }

        // Moves to the next frame; false once the input has ended.
        public bool NextFrame()
        {
            if (holdFrames > 0)
            {
                holdFrames--;
                return true;
            }
            Keyboard.held.Clear();
            GamePad.held.Clear();
            if (restLeft > 0)
            {
                restLeft--;
                return true;
            }
            string line = input.ReadLine();
            if (line == null)
                return false;
            if (!ReadStep(line))
                return NextFrame();
            restLeft = restFrames;
            holdFrames--;
            return true;
        }

        bool ReadStep(string line)
        {
            string[] names = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            int count = names.Length;
            if (count > 0 && int.TryParse(names[count - 1], NumberStyles.None, CultureInfo.InvariantCulture, out frames))
                count--;
            else
                frames = 1;
            HashSet<Keys> keys = new HashSet<Keys>();
            HashSet<Buttons> buttons = new HashSet<Buttons>();
            for (int i = 0; i < count; i++)
            {
                Keys key;
                Buttons button;
                if (names[i].StartsWith("Pad.") && Enum.TryParse(names[i].Substring(4), out button) && Enum.IsDefined(button))
                    buttons.Add(button);
                else if (Enum.TryParse(names[i], out key) && Enum.IsDefined(key))
                    keys.Add(key);
                else
                {
                    Console.Error.WriteLine("Unknown name in step '" + line + "': " + names[i]);
                    return false;
                }
            }
            Keyboard.held.UnionWith(keys);
            GamePad.held.UnionWith(buttons);
            holdFrames = frames;
            return true;
        }
    }
}
