// Stand-in for the Android platform: Android.Preferences.PreferenceManager of Mono.Android.
using Android.App;
using Android.Content;

namespace Android.Preferences
{
    /// <summary>
    /// Gives the app's default shared preferences.
    /// </summary>
    public class PreferenceManager : Java.Lang.Object
    {
        private PreferenceManager()
        {
        }

        /// <summary>
        /// The app's default preferences: the file shared_prefs/PACKAGE_preferences.xml in the
        /// data folder (host setting CALTANO_DATA_DIR).
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return SharedPreferencesImpl.Get(ActivityThread.PackageName + "_preferences");
        }
    }
}
