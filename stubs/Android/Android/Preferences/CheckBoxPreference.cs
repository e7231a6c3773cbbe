// Stand-in for the Android platform: Android.Preferences.CheckBoxPreference of Mono.Android.
namespace Android.Preferences
{
    /// <summary>
    /// A setting shown as a check box; a change of Checked is stored, as on Android.
    /// </summary>
    public class CheckBoxPreference : Preference
    {
        private bool _Checked;

        internal CheckBoxPreference(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Whether the box is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _Checked;
            }
            set
            {
                if (_Checked != value)
                {
                    _Checked = value;
                    Persist(value);
                }
            }
        }

        /// <summary>
        /// The default (android:defaultValue read as a boolean), or null.
        /// </summary>
        internal bool? DefaultChecked { get; set; }

        /// <summary>
        /// Takes the stored value, storing the default when there is none.
        /// </summary>
        internal override void Attach()
        {
            if (Key != null && Store.All.ContainsKey(Key))
            {
                _Checked = Store.GetBoolean(Key, false);
            }
            else if (DefaultChecked != null)
            {
                _Checked = DefaultChecked.Value;
                Persist(_Checked);
            }
        }
    }
}
