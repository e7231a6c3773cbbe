// Stand-in for the Android platform: Android.Preferences.EditTextPreference of Mono.Android.
namespace Android.Preferences
{
    /// <summary>
    /// A setting edited as text.
    /// </summary>
    public class EditTextPreference : Preference
    {
        internal EditTextPreference(string key)
            : base(key)
        {
        }

        /// <summary>
        /// The text; a change is stored.
        /// </summary>
        internal string Text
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
