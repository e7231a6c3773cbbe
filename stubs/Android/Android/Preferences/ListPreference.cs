// Stand-in for the Android platform: Android.Preferences.ListPreference of Mono.Android.
namespace Android.Preferences
{
    /// <summary>
    /// A setting chosen from a list: the entries shown and the values stored.
    /// </summary>
    public class ListPreference : Preference
    {
        internal ListPreference(string key)
            : base(key)
        {
        }

        /// <summary>
        /// The entries shown (android:entries).
        /// </summary>
        internal string[] Entries { get; set; } = new string[0];

        /// <summary>
        /// The values stored for the entries (android:entryValues).
        /// </summary>
        internal string[] EntryValues { get; set; } = new string[0];

        /// <summary>
        /// The stored value; a change is stored.
        /// </summary>
        internal string Value
        {
            get
            {
                return Key == null ? null : Store.GetString(Key, null);
            }
            set
            {
                Persist(value);
            }
        }

        /// <summary>
        /// Stores the default when nothing is stored.
        /// </summary>
        internal override void Attach()
        {
            if (Key != null && !Store.All.ContainsKey(Key) && DefaultValue != null)
            {
                Persist(DefaultValue);
            }
        }
    }
}
