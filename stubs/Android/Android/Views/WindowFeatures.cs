// Stand-in for the Android platform: Android.Views.WindowFeatures of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// Optional window features; the values are Android's.
    /// </summary>
    public enum WindowFeatures
    {
        /// <summary>
        /// The action bar.
        /// </summary>
        ActionBar = 8
    }
}
