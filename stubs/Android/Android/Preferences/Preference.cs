// Stand-in for the Android platform: Android.Preferences.Preference of Mono.Android.
using Android.App;
using Android.Content;

namespace Android.Preferences
{
    /// <summary>
    /// One setting of a preference screen, stored in the default shared preferences under its
    /// key. When it joins a screen and nothing is stored yet, its default value is stored, as on
    /// Android.
    /// </summary>
    public class Preference : Java.Lang.Object
    {
        internal Preference(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The key the value is stored under.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// The text shown under the title.
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// The preferences the value is stored in.
        /// </summary>
        public ISharedPreferences SharedPreferences => PreferenceManager.GetDefaultSharedPreferences(null);

        /// <summary>
        /// The title.
        /// </summary>
        internal string Title { get; set; }

        /// <summary>
        /// The default value (android:defaultValue), or null.
        /// </summary>
        internal string DefaultValue { get; set; }

        /// <summary>
        /// The stored preferences.
        /// </summary>
        internal SharedPreferencesImpl Store => (SharedPreferencesImpl)SharedPreferences;

        /// <summary>
        /// Takes the stored value, storing the default when there is none.
        /// </summary>
        internal virtual void Attach()
        {
        }

        /// <summary>
        /// Stores the value under the key.
        /// </summary>
        internal void Persist(object value)
        {
            if (Key != null)
            {
                Store.Write(new[] { new System.Collections.Generic.KeyValuePair<string, object>(Key, value) });
            }
        }
    }
}
