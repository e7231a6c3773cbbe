// Stand-in for the Android platform: the attribute set of a layout element, which Android
// hands to a view's constructor (AttributeSet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// The attributes of one layout element by local name (android:, app: and unprefixed alike,
    /// android: winning), with their values resolved as the views need them.
    /// </summary>
    internal sealed class LayoutAttributes : IAttributeSet
    {
        private const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

        /// <summary>
        /// Reads the element's attributes.
        /// </summary>
        public LayoutAttributes(XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                string name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == AndroidNamespace || !_Values.ContainsKey(name))
                {
                    _Values[name] = attribute.Value;
                }
            }
        }

        /// <summary>
        /// The raw value, or null.
        /// </summary>
        public string Get(string name)
        {
            string value;
            return _Values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The value as text, with a "@string/..." reference resolved; null when absent.
        /// </summary>
        public string GetText(string name)
        {
            return ResourceTable.ResolveText(Get(name));
        }

        /// <summary>
        /// The id a "@+id/..." or "@id/..." value names, or 0.
        /// </summary>
        public int GetId(string name)
        {
            return ResourceTable.GetIdFromReference(Get(name));
        }

        /// <summary>
        /// The value as a boolean ("true", "false" or a "@bool/..." reference), or null.
        /// </summary>
        public bool? GetBoolean(string name)
        {
            string text = Resolve(Get(name), "bool");
            bool value;
            return text != null && bool.TryParse(text, out value) ? value : (bool?)null;
        }

        /// <summary>
        /// The value as an integer (a number or an "@integer/..." reference), or null.
        /// </summary>
        public int? GetInteger(string name)
        {
            string text = Resolve(Get(name), "integer");
            int value;
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }

        /// <summary>
        /// A layout size in pixels: match_parent (-1), wrap_content (-2, also when absent), or a
        /// dimension such as "48dp" (or a "@dimen/..." reference) scaled by the density.
        /// </summary>
        public int GetLayoutSize(string name, float density)
        {
            string text = Resolve(Get(name), "dimen");
            switch (text)
            {
                case null:
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
            }
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || text[end] == '-'))
            {
                end++;
            }
            float number;
            if (!float.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            string unit = text.Substring(end);
            return unit == "px" ? (int)number : (int)Math.Round(number * density);
        }

        private static string Resolve(string raw, string type)
        {
            if (raw != null && raw.StartsWith("@" + type + "/", StringComparison.Ordinal))
            {
                XElement value = ResourceTable.GetValue(type, raw.Substring(type.Length + 2));
                if (value == null)
                {
                    throw new Resources.NotFoundException("Resource not found: " + raw);
                }
                return value.Value.Trim();
            }
            return raw?.Trim();
        }
    }
}
