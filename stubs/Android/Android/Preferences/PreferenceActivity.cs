// Stand-in for the Android platform: Android.Preferences.PreferenceActivity of Mono.Android.
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Views;

namespace Android.Preferences
{
    /// <summary>
    /// An activity that shows a screen of settings stored in the default shared preferences,
    /// read from the app's preference files (xml/NAME.xml: CheckBoxPreference,
    /// EditTextPreference, ListPreference, grouped in PreferenceCategory elements).
    /// </summary>
    public abstract class PreferenceActivity : ListActivity
    {
        /// <summary>
        /// Creates the activity.
        /// </summary>
        protected PreferenceActivity()
        {
        }

        /// <summary>
        /// The screen of settings; empty until settings are added to it.
        /// </summary>
        public PreferenceScreen PreferenceScreen { get; } = new PreferenceScreen();

        /// <summary>
        /// The setting with the key, or null.
        /// </summary>
        public Preference FindPreference(string key)
        {
            return PreferenceScreen.FindPreference(key);
        }

        /// <summary>
        /// Adds the settings of the preference file to the screen.
        /// </summary>
        public void AddPreferencesFromResource(int preferencesResId)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(preferencesResId, out type, out name) || type != "xml")
            {
                throw new Resources.NotFoundException("Resource ID #0x" + preferencesResId.ToString("x") + " is not an xml resource");
            }
            string file = ResourceTable.FindFile("xml", name);
            if (file == null)
            {
                throw new Resources.NotFoundException("File res/xml/" + name + ".xml not found");
            }
            AddPreferences(XDocument.Load(file).Root);
        }

        private void AddPreferences(XElement group)
        {
            foreach (XElement element in group.Elements())
            {
                if (element.Name.LocalName == "PreferenceCategory" || element.Name.LocalName == "PreferenceScreen")
                {
                    AddPreferences(element);
                    continue;
                }
                LayoutAttributes attributes = new LayoutAttributes(element);
                string key = attributes.Get("key");
                Preference preference;
                switch (element.Name.LocalName)
                {
                    case "CheckBoxPreference":
                        preference = new CheckBoxPreference(key) { DefaultChecked = attributes.GetBoolean("defaultValue") };
                        break;
                    case "EditTextPreference":
                        preference = new EditTextPreference(key);
                        break;
                    case "ListPreference":
                        preference = new ListPreference(key)
                        {
                            Entries = ArrayOf(attributes.Get("entries")),
                            EntryValues = ArrayOf(attributes.Get("entryValues"))
                        };
                        break;
                    default:
                        preference = new Preference(key);
                        break;
                }
                preference.Title = attributes.GetText("title");
                preference.Summary = attributes.GetText("summary");
                preference.DefaultValue = attributes.GetText("defaultValue");
                PreferenceScreen.Preferences.Add(preference);
                preference.Attach();
            }
        }

        private static string[] ArrayOf(string reference)
        {
            if (reference == null || !reference.StartsWith("@array/", System.StringComparison.Ordinal))
            {
                return new string[0];
            }
            XElement array = ResourceTable.GetValue("array", reference.Substring("@array/".Length));
            return array == null ? new string[0] : array.Elements("item").Select(i => ResourceTable.ResolveText(i.Value)).ToArray();
        }
    }
}
