// Stand-in for the Android platform: Android.Content.ISharedPreferences of Mono.Android.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// A persistent map of named settings.
    /// </summary>
    public interface ISharedPreferences
    {
        /// <summary>
        /// The string stored under the key, or the default when none is stored.
        /// </summary>
        string GetString(string key, string defValue);

        /// <summary>
        /// The boolean stored under the key, or the default when none is stored.
        /// </summary>
        bool GetBoolean(string key, bool defValue);

        /// <summary>
        /// The string set stored under the key, or the default when none is stored.
        /// </summary>
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);

        /// <summary>
        /// An editor whose changes are written together.
        /// </summary>
        ISharedPreferencesEditor Edit();

        /// <summary>
        /// Calls the listener on the UI thread for each key whose value changes.
        /// </summary>
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);

        /// <summary>
        /// Stops calling the listener.
        /// </summary>
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }
}
