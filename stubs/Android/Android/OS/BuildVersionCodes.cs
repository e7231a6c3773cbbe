// Stand-in for the Android platform: Android.OS.BuildVersionCodes of Mono.Android.
namespace Android.OS
{
    /// <summary>
    /// API levels; the values are Android's.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>
        /// Android 13.
        /// </summary>
        Tiramisu = 33
    }
}
