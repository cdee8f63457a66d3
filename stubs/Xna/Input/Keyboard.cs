// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Input): the keyboard. During Game.Run the held
// keys come from standard input, one line per frame (key names separated by spaces); tests set them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private static readonly Dictionary<string, Keys> keyNames = KeyNames();
        private static Keys[] held = new Keys[0];
        private static Thread lineReader;

        public static KeyboardState GetState()
        {
            return new KeyboardState(held);
        }

        /// <summary>
        /// Test hook: the keys held from now on, until changed (no argument: none).
        /// </summary>
        public static void SetKeys(params Keys[] keys)
        {
            List<Keys> distinct = new List<Keys>();
            if (keys != null)
            {
                foreach (Keys key in keys)
                {
                    if (key != Keys.None && !distinct.Contains(key))
                    {
                        distinct.Add(key);
                    }
                }
            }
            held = distinct.ToArray();
        }

        /// <summary>
        /// Starts the background reader of standard input (once). End of input just ends the reader.
        /// </summary>
        internal static void StartLineReader()
        {
            if (lineReader != null)
            {
                return;
            }
            lineReader = new Thread(ReadLines);
            lineReader.IsBackground = true;
            lineReader.Name = "Keyboard lines";
            lineReader.Start();
        }

        /// <summary>
        /// One frame of Run: the keys of the next waiting line are held, or none when no line waits.
        /// </summary>
        internal static void TakeLine()
        {
            string line;
            if (!lines.TryDequeue(out line))
            {
                line = string.Empty;
            }
            List<Keys> keys = new List<Keys>();
            // Splitting with no separators breaks the line at any whitespace. Names match Keys
            // members regardless of case, and unknown words are dropped. So the line "up x9 SPACE"
            // holds Up and Space, for this frame only.
            foreach (string name in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                Keys key;
                if (keyNames.TryGetValue(name, out key))
                {
                    keys.Add(key);
                }
            }
            SetKeys(keys.ToArray());
        }

        private static void ReadLines()
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
            }
            catch (Exception)
            {
                // Unreadable input counts as its end.
            }
        }

        private static Dictionary<string, Keys> KeyNames()
        {
            Dictionary<string, Keys> names = new Dictionary<string, Keys>(StringComparer.OrdinalIgnoreCase);
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                if (key != Keys.None)
                {
                    names[key.ToString()] = key;
                }
            }
            return names;
        }
    }

    /// <summary>
    /// XNA's KeyboardState also offers GetPressedKeys and an indexer by key, but only IsKeyDown and
    /// IsKeyUp exist here.
    /// </summary>
    public struct KeyboardState
    {
        private readonly Keys[] pressed;

        internal KeyboardState(Keys[] pressed)
        {
            this.pressed = (Keys[])pressed.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && Array.IndexOf(pressed, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    /// <summary>
    /// Key names (numbered as the Windows virtual key codes).
    /// </summary>
    public enum Keys
    {
        /// <summary>
        /// Only these members exist here, while XNA's Keys also has the Windows keys, Apps,
        /// NumLock, F13 to F24, and the browser and media keys.
        /// </summary>
        None = 0,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Pause = 19,
        CapsLock = 20,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Insert = 45,
        Delete = 46,
        D0 = 48,
        D1 = 49,
        D2 = 50,
        D3 = 51,
        D4 = 52,
        D5 = 53,
        D6 = 54,
        D7 = 55,
        D8 = 56,
        D9 = 57,
        A = 65,
        B = 66,
        C = 67,
        D = 68,
        E = 69,
        F = 70,
        G = 71,
        H = 72,
        I = 73,
        J = 74,
        K = 75,
        L = 76,
        M = 77,
        N = 78,
        O = 79,
        P = 80,
        Q = 81,
        R = 82,
        S = 83,
        T = 84,
        U = 85,
        V = 86,
        W = 87,
        X = 88,
        Y = 89,
        Z = 90,
        NumPad0 = 96,
        NumPad1 = 97,
        NumPad2 = 98,
        NumPad3 = 99,
        NumPad4 = 100,
        NumPad5 = 101,
        NumPad6 = 102,
        NumPad7 = 103,
        NumPad8 = 104,
        NumPad9 = 105,
        Multiply = 106,
        Add = 107,
        Subtract = 109,
        Decimal = 110,
        Divide = 111,
        F1 = 112,
        F2 = 113,
        F3 = 114,
        F4 = 115,
        F5 = 116,
        F6 = 117,
        F7 = 118,
        F8 = 119,
        F9 = 120,
        F10 = 121,
        F11 = 122,
        F12 = 123,
        LeftShift = 160,
        RightShift = 161,
        LeftControl = 162,
        RightControl = 163,
        LeftAlt = 164,
        RightAlt = 165,
        OemSemicolon = 186,
        OemPlus = 187,
        OemComma = 188,
        OemMinus = 189,
        OemPeriod = 190,
        OemQuestion = 191,
        OemTilde = 192,
        OemOpenBrackets = 219,
        OemPipe = 220,
        OemCloseBrackets = 221,
        OemQuotes = 222
    }
}
