// Stand-in for the Android platform: Android.Preferences.PreferenceFragment of Mono.Android.
using Android.App;

namespace Android.Preferences
{
    /// <summary>
    /// A fragment that shows a screen of settings.
    /// </summary>
    public abstract class PreferenceFragment : Fragment
    {
        /// <summary>
        /// Creates the fragment.
        /// </summary>
        protected PreferenceFragment()
        {
        }
    }
}
