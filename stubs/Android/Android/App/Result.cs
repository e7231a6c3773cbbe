// Stand-in for the Android platform: Android.App.Result of Mono.Android.
namespace Android.App
{
    /// <summary>
    /// An activity's result code; the values are Android's.
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// The operation succeeded.
        /// </summary>
        Ok = -1,

        /// <summary>
        /// The operation was cancelled.
        /// </summary>
        Canceled = 0,

        /// <summary>
        /// The first code an app may define.
        /// </summary>
        FirstUser = 1
    }
}
