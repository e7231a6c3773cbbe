// Stand-in for the Android platform: Android.Content.ISharedPreferencesOnSharedPreferenceChangeListener of Mono.Android.
namespace Android.Content
{
    /// <summary>
    /// Told about changed shared preferences.
    /// </summary>
    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Called on the UI thread after the value under the key changed.
        /// </summary>
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }
}
