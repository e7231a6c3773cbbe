// Stand-in for the Android platform: Android.Views.GravityFlags of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// Placement within a container; the values are Android's.
    /// </summary>
    public enum GravityFlags
    {
        /// <summary>
        /// Centred both ways.
        /// </summary>
        Center = 17
    }
}
