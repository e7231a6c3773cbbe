// Stand-in for the Android platform: Android.Views.MotionEventActions of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// The kind of a touch; the values are Android's.
    /// </summary>
    public enum MotionEventActions
    {
        /// <summary>
        /// A finger touched the view.
        /// </summary>
        Down = 0,

        /// <summary>
        /// The finger left the view.
        /// </summary>
        Up = 1,

        /// <summary>
        /// The finger moved.
        /// </summary>
        Move = 2,

        /// <summary>
        /// The touch was abandoned.
        /// </summary>
        Cancel = 3
    }
}
