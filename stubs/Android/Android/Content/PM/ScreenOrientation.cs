// Stand-in for the Android platform: Android.Content.PM.ScreenOrientation of Mono.Android.
namespace Android.Content.PM
{
    /// <summary>
    /// An activity's requested orientation; the values are Android's.
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>
        /// The system chooses.
        /// </summary>
        Unspecified = -1,

        /// <summary>
        /// Wider than tall.
        /// </summary>
        Landscape = 0,

        /// <summary>
        /// Taller than wide.
        /// </summary>
        Portrait = 1
    }
}
