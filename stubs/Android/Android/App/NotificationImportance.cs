// Stand-in for the Android platform: Android.App.NotificationImportance of Mono.Android.
namespace Android.App
{
    /// <summary>
    /// How much a channel's notifications interrupt; the values are Android's.
    /// </summary>
    public enum NotificationImportance
    {
        /// <summary>
        /// Shown everywhere and makes noise.
        /// </summary>
        Default = 3
    }
}
