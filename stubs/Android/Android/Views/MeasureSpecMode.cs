// Stand-in for the Android platform: Android.Views.MeasureSpecMode of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// The mode of a measure spec; the values are Android's.
    /// </summary>
    public enum MeasureSpecMode
    {
        /// <summary>
        /// Any size.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// Exactly the size.
        /// </summary>
        Exactly = 1073741824,

        /// <summary>
        /// Up to the size.
        /// </summary>
        AtMost = -2147483648
    }
}
