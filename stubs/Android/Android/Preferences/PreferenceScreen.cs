// Stand-in for the Android platform: Android.Preferences.PreferenceScreen of Mono.Android.
using System.Collections.Generic;

namespace Android.Preferences
{
    /// <summary>
    /// The settings of a preference activity.
    /// </summary>
    public sealed class PreferenceScreen : Preference
    {
        internal PreferenceScreen()
            : base(null)
        {
        }

        /// <summary>
        /// The settings, in order.
        /// </summary>
        internal List<Preference> Preferences { get; } = new List<Preference>();

        /// <summary>
        /// The setting with the key, or null.
        /// </summary>
        internal Preference FindPreference(string key)
        {
            return Preferences.Find(p => p.Key == key);
        }
    }
}
