// Stand-in for the Android platform: Android.Widget.ToastLength of Mono.Android.
namespace Android.Widget
{
    /// <summary>
    /// How long a toast shows; the values are Android's.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>
        /// About two seconds.
        /// </summary>
        Short = 0,

        /// <summary>
        /// About three and a half seconds.
        /// </summary>
        Long = 1
    }
}
