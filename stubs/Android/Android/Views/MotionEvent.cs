// Stand-in for the Android platform: Android.Views.MotionEvent of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// A touch on the screen.
    /// </summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// Creates a touch of the given kind; the host makes them for press and release.
        /// </summary>
        internal MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        /// <summary>
        /// The kind of touch.
        /// </summary>
        public MotionEventActions Action { get; }
    }
}
