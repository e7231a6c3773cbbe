// Stand-in for the Android platform: the app's compiled resources, which the stand-in reads
// from the app's resource files at run time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.Res
{
    /// <summary>
    /// Resolves resource ids to names through the app's generated class
    /// _Microsoft.Android.Resource.Designer.ResourceConstant (and Android.Resource for the
    /// platform's own), and names to values and files in the folder "Resources" beside the app
    /// (layout/, values/, menu/, xml/, raw/, drawable/, each possibly with qualifiers such as
    /// "-land" or "-large"). Everything is loaded once, when first needed.
    /// </summary>
    internal static class ResourceTable
    {
        private const string DesignerTypeName = "_Microsoft.Android.Resource.Designer.ResourceConstant";
        private const string AndroidPrefix = "android:";

        private static readonly object _Lock = new object();
        private static Assembly _AppAssembly;
        private static Dictionary<int, string> _Keys;
        private static Dictionary<string, int> _Ids;
        private static Dictionary<string, XElement> _Values;

        /// <summary>
        /// The folder that holds the app's resource files.
        /// </summary>
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Takes the app's assembly, where the designer class is looked for first, and forgets
        /// what was loaded before.
        /// </summary>
        public static void SetAppAssembly(Assembly app)
        {
            lock (_Lock)
            {
                _AppAssembly = app;
                _Keys = null;
                _Ids = null;
                _Values = null;
            }
        }

        /// <summary>
        /// Finds the type and entry name of an id, such as "layout" and "CustomToast"; the
        /// platform's own resources have the type prefixed with "android:".
        /// </summary>
        public static bool TryGetName(int id, out string type, out string name)
        {
            string key;
            if (!Keys.TryGetValue(id, out key))
            {
                type = null;
                name = null;
                return false;
            }
            int slash = key.IndexOf('/');
            type = key.Substring(0, slash);
            name = key.Substring(slash + 1);
            return true;
        }

        /// <summary>
        /// The id of a resource given as in XML ("@+id/name", "@string/name",
        /// "@android:id/text1"), or 0 when there is none.
        /// </summary>
        public static int GetIdFromReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
            {
                return 0;
            }
            string text = reference.Substring(1).TrimStart('+');
            bool android = text.StartsWith(AndroidPrefix, StringComparison.Ordinal);
            if (android)
            {
                text = text.Substring(AndroidPrefix.Length);
            }
            int slash = text.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }
            string type = text.Substring(0, slash);
            string name = text.Substring(slash + 1);
            string key = android ? AndroidPrefix + type + "/" + Normalize(name) : type + "/" + name.Replace('.', '_');
            int id;
            return Ids.TryGetValue(key, out id) ? id : 0;
        }

        /// <summary>
        /// The values element (string, integer, bool, string-array, ...) of the given type and
        /// name, or null.
        /// </summary>
        public static XElement GetValue(string type, string name)
        {
            XElement element;
            return Values.TryGetValue(type + "/" + name.Replace('.', '_'), out element) ? element : null;
        }

        /// <summary>
        /// The path of the file for the given type and name, such as layout/main.xml or
        /// raw/beep.mp3, taking the best matching qualified folder first; null when there is none.
        /// </summary>
        public static string FindFile(string type, string name)
        {
            foreach (string dir in CandidateFolders(type))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string fileName = Path.GetFileName(file);
                    int dot = fileName.IndexOf('.');
                    if ((dot < 0 ? fileName : fileName.Substring(0, dot)) == name)
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The text of a string value as Android's resource compiler leaves it: quotes removed,
        /// escapes decoded and white space outside quotes collapsed.
        /// </summary>
        public static string DecodeString(string raw)
        {
            StringBuilder text = new StringBuilder();
            bool quoted = false;
            bool lastWasSpace = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char next = raw[++i];
                    switch (next)
                    {
                        case 'n':
                            text.Append('\n');
                            break;
                        case 't':
                            text.Append('\t');
                            break;
                        case 'u':
                            int code;
                            if (i + 4 < raw.Length && int.TryParse(raw.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                text.Append((char)code);
                                i += 4;
                            }
                            break;
                        default:
                            text.Append(next);
                            break;
                    }
                    lastWasSpace = false;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (!lastWasSpace)
                    {
                        text.Append(' ');
                    }
                    lastWasSpace = true;
                }
                else
                {
                    text.Append(c);
                    lastWasSpace = false;
                }
            }
            string trimmed = text.ToString();
            return raw.TrimStart().StartsWith("\"", StringComparison.Ordinal) ? trimmed : trimmed.Trim();
        }

        /// <summary>
        /// The text of an attribute or item: a "@string/..." reference resolved, otherwise the
        /// decoded text.
        /// </summary>
        public static string ResolveText(string raw)
        {
            if (raw != null && raw.StartsWith("@string/", StringComparison.Ordinal))
            {
                XElement value = GetValue("string", raw.Substring("@string/".Length));
                if (value == null)
                {
                    throw new Resources.NotFoundException("String resource not found: " + raw);
                }
                return DecodeString(value.Value);
            }
            return raw == null ? null : DecodeString(raw);
        }

        private static Dictionary<int, string> Keys
        {
            get
            {
                EnsureIds();
                return _Keys;
            }
        }

        private static Dictionary<string, int> Ids
        {
            get
            {
                EnsureIds();
                return _Ids;
            }
        }

        private static Dictionary<string, XElement> Values
        {
            get
            {
                lock (_Lock)
                {
                    if (_Values == null)
                    {
                        _Values = LoadValues();
                    }
                    return _Values;
                }
            }
        }

        private static void EnsureIds()
        {
            lock (_Lock)
            {
                if (_Keys != null)
                {
                    return;
                }
                Dictionary<int, string> keys = new Dictionary<int, string>();
                Dictionary<string, int> ids = new Dictionary<string, int>();
                AddConstants(typeof(Android.Resource), true, keys, ids);
                Type designer = FindDesigner();
                if (designer != null)
                {
                    AddConstants(designer, false, keys, ids);
                }
                _Keys = keys;
                _Ids = ids;
            }
        }

        private static Type FindDesigner()
        {
            Type designer = _AppAssembly?.GetType(DesignerTypeName);
            if (designer != null)
            {
                return designer;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.IsDynamic)
                {
                    designer = assembly.GetType(DesignerTypeName);
                    if (designer != null)
                    {
                        return designer;
                    }
                }
            }
            return null;
        }

        private static void AddConstants(Type holder, bool android, Dictionary<int, string> keys, Dictionary<string, int> ids)
        {
            foreach (Type nested in holder.GetNestedTypes())
            {
                string type = TypeName(nested.Name);
                foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }
                    int id = (int)field.GetValue(null);
                    string key = android ? AndroidPrefix + type + "/" + Normalize(field.Name) : type + "/" + field.Name;
                    if (!keys.ContainsKey(id))
                    {
                        keys[id] = android ? AndroidPrefix + type + "/" + field.Name : key;
                    }
                    ids[key] = id;
                }
            }
        }

        private static string TypeName(string className)
        {
            switch (className)
            {
                case "Boolean":
                    return "bool";
                case "Dimension":
                    return "dimen";
                case "Attribute":
                    return "attr";
                case "Animation":
                    return "anim";
                default:
                    return className.ToLowerInvariant();
            }
        }

        private static string Normalize(string name)
        {
            return name.Replace("_", string.Empty).ToLowerInvariant();
        }

        private static Dictionary<string, XElement> LoadValues()
        {
            Dictionary<string, XElement> values = new Dictionary<string, XElement>();
            foreach (string dir in CandidateFolders("values").Reverse())
            {
                foreach (string file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    XElement root = XDocument.Load(file).Root;
                    foreach (XElement element in root.Elements())
                    {
                        string name = (string)element.Attribute("name");
                        if (name == null)
                        {
                            continue;
                        }
                        string type = element.Name.LocalName;
                        if (type == "string-array" || type == "integer-array")
                        {
                            type = "array";
                        }
                        else if (type == "item")
                        {
                            type = (string)element.Attribute("type") ?? type;
                        }
                        values[type + "/" + name.Replace('.', '_')] = element;
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// The folders of the type that match the device ("values", "values-land", ...), the
        /// best match first and the unqualified folder last.
        /// </summary>
        private static IEnumerable<string> CandidateFolders(string type)
        {
            string root = Folder;
            if (!Directory.Exists(root))
            {
                return Enumerable.Empty<string>();
            }
            // This stub fixes the device's qualifiers and matches them only by exact text: a large
            // tablet in portrait has "large", "sw600dp" and "port", and anything else has "land".
            // On Android, a smallest-width qualifier such as "sw320dp" matches whenever the
            // device's smallest width is at least that value. Here, "sw320dp" on the phone or
            // "sw720dp" on the tablet is simply unknown. Apart from "vN" version qualifiers, an
            // unknown qualifier drops the whole folder.
            HashSet<string> qualifiers = HostSettings.LargeScreen
                ? new HashSet<string> { "large", "sw600dp", "port" }
                : new HashSet<string> { "land" };
            List<KeyValuePair<int, string>> matches = new List<KeyValuePair<int, string>>();
            foreach (string dir in Directory.GetDirectories(root))
            {
                string[] parts = Path.GetFileName(dir).Split('-');
                if (parts[0] != type)
                {
                    continue;
                }
                int score = 0;
                bool match = true;
                for (int i = 1; i < parts.Length; i++)
                {
                    if (qualifiers.Contains(parts[i]))
                    {
                        score++;
                    }
                    else if (!IsMetVersion(parts[i]))
                    {
                        match = false;
                    }
                }
                if (match)
                {
                    matches.Add(new KeyValuePair<int, string>(score, dir));
                }
            }
            // Folders are ranked by how many qualifiers they match, and ties go to the longer
            // folder name. Android instead picks by qualifier precedence order, so the two can
            // disagree. For example, on the tablet "layout-large-port" (score 2) beats
            // "layout-sw600dp" (score 1), although Android ranks smallest width above screen size
            // and orientation.
            return matches.OrderByDescending(m => m.Key).ThenByDescending(m => m.Value.Length).Select(m => m.Value).ToList();
        }

        private static bool IsMetVersion(string qualifier)
        {
            int level;
            return qualifier.Length > 1 && qualifier[0] == 'v'
                && int.TryParse(qualifier.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out level)
                && level <= (int)Android.OS.Build.VERSION.SdkInt;
        }
    }
}
