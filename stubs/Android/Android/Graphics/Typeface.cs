// Stand-in for the Android platform: Android.Graphics.Typeface of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// A font family and style.
    /// </summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(TypefaceStyle style)
        {
            Style = style;
        }

        /// <summary>
        /// The default font.
        /// </summary>
        public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);

        /// <summary>
        /// The style, such as bold.
        /// </summary>
        internal TypefaceStyle Style { get; }

        /// <summary>
        /// The family in the given style.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            return new Typeface(style);
        }
    }
}
