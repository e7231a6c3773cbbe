// Stand-in for the Android platform: Android.Views.Window of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// A dialog's window; the stand-in keeps its size and placement.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        internal Window()
        {
        }

        /// <summary>
        /// The width set by SetLayout.
        /// </summary>
        internal int Width { get; private set; }

        /// <summary>
        /// The height set by SetLayout.
        /// </summary>
        internal int Height { get; private set; }

        /// <summary>
        /// The placement set by SetGravity.
        /// </summary>
        internal GravityFlags Gravity { get; private set; }

        /// <summary>
        /// Sets the window's size.
        /// </summary>
        public void SetLayout(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Sets the window's placement.
        /// </summary>
        public void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }
    }
}
