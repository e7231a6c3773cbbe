// Stand-in for the Android platform: Android.Widget.ChoiceMode of Mono.Android.
namespace Android.Widget
{
    /// <summary>
    /// How many rows of a list can be checked; the values are Android's.
    /// </summary>
    public enum ChoiceMode
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// One at a time.
        /// </summary>
        Single = 1,

        /// <summary>
        /// Any number.
        /// </summary>
        Multiple = 2
    }
}
