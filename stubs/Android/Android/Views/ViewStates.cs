// Stand-in for the Android platform: Android.Views.ViewStates of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// A view's visibility; the values are Android's.
    /// </summary>
    public enum ViewStates
    {
        /// <summary>
        /// Shown.
        /// </summary>
        Visible = 0,

        /// <summary>
        /// Hidden but taking space.
        /// </summary>
        Invisible = 4,

        /// <summary>
        /// Hidden and taking no space.
        /// </summary>
        Gone = 8
    }
}
