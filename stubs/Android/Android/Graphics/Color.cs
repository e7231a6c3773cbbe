// Stand-in for the Android platform: Android.Graphics.Color of Mono.Android.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A colour as 32-bit ARGB, as Mono.Android's Color struct.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        private readonly int _Argb;

        /// <summary>
        /// The colour of the packed ARGB value.
        /// </summary>
        public Color(int argb)
        {
            _Argb = argb;
        }

        /// <summary>
        /// An opaque colour of the given channels (0-255).
        /// </summary>
        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// The colour of the given channels (0-255), in Android's order red, green, blue, alpha.
        /// </summary>
        public Color(int r, int g, int b, int a)
        {
            _Argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        /// <summary>
        /// Red (#FF0000).
        /// </summary>
        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        /// <summary>
        /// Green (#008000).
        /// </summary>
        public static Color Green => new Color(unchecked((int)0xFF008000));

        /// <summary>
        /// Blue (#0000FF).
        /// </summary>
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));

        /// <summary>
        /// Light blue (#ADD8E6).
        /// </summary>
        public static Color LightBlue => new Color(unchecked((int)0xFFADD8E6));

        /// <summary>
        /// Pink (#FFC0CB).
        /// </summary>
        public static Color Pink => new Color(unchecked((int)0xFFFFC0CB));

        /// <summary>
        /// White (#FFFFFF).
        /// </summary>
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        /// <summary>
        /// The alpha channel.
        /// </summary>
        public byte A => (byte)(_Argb >> 24);

        /// <summary>
        /// The red channel.
        /// </summary>
        public byte R => (byte)(_Argb >> 16);

        /// <summary>
        /// The green channel.
        /// </summary>
        public byte G => (byte)(_Argb >> 8);

        /// <summary>
        /// The blue channel.
        /// </summary>
        public byte B => (byte)_Argb;

        /// <summary>
        /// The colour of the given channels (0-255).
        /// </summary>
        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha);
        }

        /// <summary>
        /// The packed ARGB value.
        /// </summary>
        public int ToArgb()
        {
            return _Argb;
        }

        /// <summary>
        /// The packed ARGB value, as Android's APIs take colours.
        /// </summary>
        public static implicit operator int(Color color)
        {
            return color._Argb;
        }

        /// <summary>
        /// True when both colours have the same ARGB value.
        /// </summary>
        public static bool operator ==(Color left, Color right)
        {
            return left._Argb == right._Argb;
        }

        /// <summary>
        /// True when the colours differ.
        /// </summary>
        public static bool operator !=(Color left, Color right)
        {
            return left._Argb != right._Argb;
        }

        /// <summary>
        /// True when the other colour has the same ARGB value.
        /// </summary>
        public bool Equals(Color other)
        {
            return _Argb == other._Argb;
        }

        /// <summary>
        /// True for a colour with the same ARGB value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Color other && Equals(other);
        }

        /// <summary>
        /// The ARGB value.
        /// </summary>
        public override int GetHashCode()
        {
            return _Argb;
        }

        /// <summary>
        /// The channels, as "Color [A=255, R=255, G=0, B=0]".
        /// </summary>
        public override string ToString()
        {
            return "Color [A=" + A + ", R=" + R + ", G=" + G + ", B=" + B + "]";
        }
    }
}
