// Stand-in for the Android platform: the shared preferences implementation behind
// ISharedPreferences (Android's SharedPreferencesImpl).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// A preferences file in the data folder (shared_prefs/NAME.xml, in Android's format: a
    /// &lt;map&gt; of &lt;string&gt;, &lt;boolean&gt;, &lt;int&gt;, &lt;long&gt;, &lt;float&gt;
    /// and &lt;set&gt; entries). One instance a name; changes are written at once, and the
    /// listeners are called on the UI thread for each key whose value changed.
    /// </summary>
    internal sealed class SharedPreferencesImpl : ISharedPreferences
    {
        private static readonly object _InstancesLock = new object();
        private static readonly Dictionary<string, SharedPreferencesImpl> _Instances = new Dictionary<string, SharedPreferencesImpl>();

        private readonly object _Lock = new object();
        private readonly string _File;
        private readonly Dictionary<string, object> _Values;
        /// <summary>
        /// Listeners are held by strong references here, unlike Android, which keeps them in a weak
        /// map, so a listener that is not unregistered stays alive as long as these preferences.
        /// </summary>
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _Listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        private SharedPreferencesImpl(string file)
        {
            _File = file;
            _Values = Load(file);
        }

        /// <summary>
        /// The preferences of the name, read from their file when first asked for.
        /// </summary>
        public static SharedPreferencesImpl Get(string name)
        {
            string file = Path.Combine(HostSettings.SharedPreferencesDirectory, name + ".xml");
            lock (_InstancesLock)
            {
                SharedPreferencesImpl preferences;
                if (!_Instances.TryGetValue(file, out preferences))
                {
                    preferences = new SharedPreferencesImpl(file);
                    _Instances[file] = preferences;
                }
                return preferences;
            }
        }

        /// <summary>
        /// The values by key.
        /// </summary>
        public IReadOnlyDictionary<string, object> All
        {
            get
            {
                lock (_Lock)
                {
                    return new Dictionary<string, object>(_Values);
                }
            }
        }

        public string GetString(string key, string defValue)
        {
            object value = Find(key);
            return value == null ? defValue : (string)value;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            object value = Find(key);
            return value == null ? defValue : (bool)value;
        }

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            object value = Find(key);
            // This returns a copy of the stored set, unlike Android, which returns the stored set
            // itself and asks callers not to modify it.
            return value == null ? defValues : new HashSet<string>((HashSet<string>)value);
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (_Lock)
            {
                if (!_Listeners.Contains(listener))
                {
                    _Listeners.Add(listener);
                }
            }
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (_Lock)
            {
                _Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Applies the changes (a null value removes the key), writes the file and tells the
        /// listeners about the keys whose value changed.
        /// </summary>
        public void Write(IList<KeyValuePair<string, object>> changes)
        {
            List<string> changed = new List<string>();
            List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners;
            lock (_Lock)
            {
                foreach (KeyValuePair<string, object> change in changes)
                {
                    object old;
                    bool had = _Values.TryGetValue(change.Key, out old);
                    if (change.Value == null)
                    {
                        if (!had)
                        {
                            continue;
                        }
                        _Values.Remove(change.Key);
                    }
                    else
                    {
                        if (had && SameValue(old, change.Value))
                        {
                            continue;
                        }
                        _Values[change.Key] = change.Value;
                    }
                    changed.Add(change.Key);
                }
                if (changed.Count > 0)
                {
                    Save();
                }
                listeners = _Listeners.ToList();
            }
            if (changed.Count == 0 || listeners.Count == 0)
            {
                return;
            }
            Action notify = () =>
            {
                foreach (string key in changed)
                {
                    foreach (ISharedPreferencesOnSharedPreferenceChangeListener listener in listeners)
                    {
                        listener.OnSharedPreferenceChanged(this, key);
                    }
                }
            };
            if (Looper.MainLooper.IsCurrentThread)
            {
                notify();
            }
            else
            {
                Looper.MainLooper.Post(notify, 0);
            }
        }

        private object Find(string key)
        {
            lock (_Lock)
            {
                object value;
                return _Values.TryGetValue(key, out value) ? value : null;
            }
        }

        private static bool SameValue(object a, object b)
        {
            if (a is HashSet<string> setA && b is HashSet<string> setB)
            {
                return setA.SetEquals(setB);
            }
            return Equals(a, b);
        }

        private void Save()
        {
            XElement map = new XElement("map");
            foreach (KeyValuePair<string, object> entry in _Values.OrderBy(e => e.Key, StringComparer.Ordinal))
            {
                switch (entry.Value)
                {
                    case string text:
                        map.Add(new XElement("string", new XAttribute("name", entry.Key), text));
                        break;
                    case bool flag:
                        map.Add(new XElement("boolean", new XAttribute("name", entry.Key), new XAttribute("value", flag ? "true" : "false")));
                        break;
                    case int number:
                        map.Add(new XElement("int", new XAttribute("name", entry.Key), new XAttribute("value", number.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case long number:
                        map.Add(new XElement("long", new XAttribute("name", entry.Key), new XAttribute("value", number.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case float number:
                        map.Add(new XElement("float", new XAttribute("name", entry.Key), new XAttribute("value", number.ToString("R", CultureInfo.InvariantCulture))));
                        break;
                    case HashSet<string> set:
                        map.Add(new XElement("set", new XAttribute("name", entry.Key), set.OrderBy(s => s, StringComparer.Ordinal).Select(s => new XElement("string", s))));
                        break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_File));
            string temporary = _File + ".tmp";
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter writer = XmlWriter.Create(temporary, settings))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(writer);
            }
            File.Move(temporary, _File, true);
        }

        private static Dictionary<string, object> Load(string file)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(file))
            {
                return values;
            }
            foreach (XElement entry in XDocument.Load(file).Root.Elements())
            {
                string key = (string)entry.Attribute("name");
                string value = (string)entry.Attribute("value");
                if (key == null)
                {
                    continue;
                }
                switch (entry.Name.LocalName)
                {
                    case "string":
                        values[key] = entry.Value;
                        break;
                    case "boolean":
                        values[key] = value == "true";
                        break;
                    case "int":
                        values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "long":
                        values[key] = long.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "set":
                        values[key] = new HashSet<string>(entry.Elements("string").Select(s => s.Value));
                        break;
                }
            }
            return values;
        }

        /// <summary>
        /// Collects changes until Apply or Commit.
        /// </summary>
        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferencesImpl _Preferences;
            private readonly List<KeyValuePair<string, object>> _Changes = new List<KeyValuePair<string, object>>();

            public Editor(SharedPreferencesImpl preferences)
            {
                _Preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _Changes.Add(new KeyValuePair<string, object>(key, value));
                return this;
            }

            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
            {
                _Changes.Add(new KeyValuePair<string, object>(key, values == null ? null : new HashSet<string>(values)));
                return this;
            }

            /// <summary>
            /// Apply writes the file and notifies listeners synchronously here, because it simply
            /// runs Commit. Android instead updates memory at once and writes the file in the
            /// background.
            /// </summary>
            public void Apply()
            {
                Commit();
            }

            public bool Commit()
            {
                List<KeyValuePair<string, object>> changes = new List<KeyValuePair<string, object>>(_Changes);
                _Changes.Clear();
                _Preferences.Write(changes);
                // Commit always returns true here. Android returns false when writing the file
                // fails, while in this stub an exception from Save propagates to the caller
                // instead.
                return true;
            }
        }
    }
}
