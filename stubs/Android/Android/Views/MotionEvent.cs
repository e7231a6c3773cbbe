// Stand-in for the Android platform: Android.Views.MotionEvent of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// A touch on the screen, at a position in the touched view's pixels.
    /// </summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float _X;
        private readonly float _Y;

        /// <summary>
        /// Creates a touch of the given kind at the position; the host makes them for press, move
        /// and release.
        /// </summary>
        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _X = x;
            _Y = y;
        }

        /// <summary>
        /// The kind of touch.
        /// </summary>
        public MotionEventActions Action { get; }

        /// <summary>
        /// The horizontal position in the view.
        /// </summary>
        public float GetX()
        {
            return _X;
        }

        /// <summary>
        /// The vertical position in the view.
        /// </summary>
        public float GetY()
        {
            return _Y;
        }
    }
}
