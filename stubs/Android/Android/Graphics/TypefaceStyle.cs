// Stand-in for the Android platform: Android.Graphics.TypefaceStyle of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// A font style; the values are Android's.
    /// </summary>
    public enum TypefaceStyle
    {
        /// <summary>
        /// Regular.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Bold.
        /// </summary>
        Bold = 1
    }
}
