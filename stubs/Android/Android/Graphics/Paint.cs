// Stand-in for the Android platform: Android.Graphics.Paint of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// How to draw: colour, style, typeface and text size; the stand-in only keeps them.
    /// </summary>
    public class Paint : Java.Lang.Object
    {
        private Style _Style = Style.Fill;
        private Typeface _Typeface = Typeface.Default;

        /// <summary>
        /// Creates a paint with Android's defaults.
        /// </summary>
        public Paint()
        {
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public Color Color { get; set; } = new Color(unchecked((int)0xFF000000));

        /// <summary>
        /// The text size in pixels.
        /// </summary>
        public float TextSize { get; set; } = 12f;

        /// <summary>
        /// Sets whether shapes are filled or stroked.
        /// </summary>
        public void SetStyle(Style style)
        {
            _Style = style;
        }

        /// <summary>
        /// Sets the typeface; returns it.
        /// </summary>
        public Typeface SetTypeface(Typeface typeface)
        {
            _Typeface = typeface;
            return typeface;
        }

        /// <summary>
        /// Whether shapes are filled or stroked.
        /// </summary>
        public sealed class Style : Java.Lang.Object
        {
            private Style()
            {
            }

            /// <summary>
            /// Shapes are filled.
            /// </summary>
            public static Style Fill { get; } = new Style();
        }
    }
}
