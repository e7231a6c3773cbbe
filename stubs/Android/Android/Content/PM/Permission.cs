// Stand-in for the Android platform: Android.Content.PM.Permission of Mono.Android.
namespace Android.Content.PM
{
    /// <summary>
    /// Whether a permission is granted; the values are Android's.
    /// </summary>
    public enum Permission
    {
        /// <summary>
        /// The permission is denied.
        /// </summary>
        Denied = -1,

        /// <summary>
        /// The permission is granted.
        /// </summary>
        Granted = 0
    }
}
