// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): Color, a packed 8-bit RGBA
// color (4 bytes), computing for real. Float components are clamped to 0..1 and scaled to 0..255.
using System;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The packed value has no public property here, while XNA exposes it as PackedValue.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        // A8R8G8B8: alpha in the high byte, blue in the low byte.
        private uint packedValue;

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = Pack(r, g, b, a);
        }

        public Color(float r, float g, float b, float a)
        {
            packedValue = Pack(ToByte(r), ToByte(g), ToByte(b), ToByte(a));
        }

        public Color(Vector3 vector)
        {
            packedValue = Pack(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), 255);
        }

        public Color(Vector4 vector)
        {
            packedValue = Pack(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), ToByte(vector.W));
        }

        public byte R
        {
            get { return (byte)(packedValue >> 16); }
        }

        public byte G
        {
            get { return (byte)(packedValue >> 8); }
        }

        public byte B
        {
            get { return (byte)packedValue; }
        }

        public byte A
        {
            get { return (byte)(packedValue >> 24); }
        }

        /// <summary>
        /// Only Black, White, Red and DarkGray are named here, while XNA names many more, from
        /// AliceBlue to YellowGreen, plus TransparentBlack and TransparentWhite.
        /// </summary>
        public static Color Black
        {
            get { return new Color((byte)0, (byte)0, (byte)0, (byte)255); }
        }

        public static Color White
        {
            get { return new Color((byte)255, (byte)255, (byte)255, (byte)255); }
        }

        public static Color Red
        {
            get { return new Color((byte)255, (byte)0, (byte)0, (byte)255); }
        }

        public static Color DarkGray
        {
            get { return new Color((byte)169, (byte)169, (byte)169, (byte)255); }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        private static uint Pack(byte r, byte g, byte b, byte a)
        {
            return ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        private static byte ToByte(float value)
        {
            if (float.IsNaN(value) || value <= 0f)
            {
                return 0;
            }
            if (value >= 1f)
            {
                return 255;
            }
            return (byte)Math.Round(value * 255f, MidpointRounding.AwayFromZero);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.packedValue == b.packedValue;
        }

        public static bool operator !=(Color a, Color b)
        {
            return a.packedValue != b.packedValue;
        }

        public bool Equals(Color other)
        {
            return packedValue == other.packedValue;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return packedValue.GetHashCode();
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{R:{0} G:{1} B:{2} A:{3}}}", R, G, B, A);
        }
    }
}
