// Stand-in for the Android platform: Android.App.ActionBarNavigationMode of Mono.Android.
namespace Android.App
{
    /// <summary>
    /// How the action bar navigates; the values are Android's.
    /// </summary>
    public enum ActionBarNavigationMode
    {
        /// <summary>
        /// No navigation.
        /// </summary>
        Standard = 0,

        /// <summary>
        /// A drop-down list.
        /// </summary>
        List = 1,

        /// <summary>
        /// Tabs.
        /// </summary>
        Tabs = 2
    }
}
