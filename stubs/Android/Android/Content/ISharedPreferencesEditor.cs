// Stand-in for the Android platform: Android.Content.ISharedPreferencesEditor of Mono.Android.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// Collects changes to shared preferences until they are applied or committed.
    /// </summary>
    public interface ISharedPreferencesEditor
    {
        /// <summary>
        /// Sets a string.
        /// </summary>
        ISharedPreferencesEditor PutString(string key, string value);

        /// <summary>
        /// Sets a string set.
        /// </summary>
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);

        /// <summary>
        /// Writes the changes.
        /// </summary>
        void Apply();

        /// <summary>
        /// Writes the changes; true when they were saved.
        /// </summary>
        bool Commit();
    }
}
