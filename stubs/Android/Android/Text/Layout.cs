// Stand-in for the Android platform: Android.Text.Layout of Mono.Android.
namespace Android.Text
{
    /// <summary>
    /// The laid-out lines of a text view; the stand-in never lays text out, so a text view's
    /// Layout is null.
    /// </summary>
    public abstract class Layout : Java.Lang.Object
    {
        /// <summary>
        /// The bottom of the line in pixels.
        /// </summary>
        public abstract int GetLineBottom(int line);
    }
}
