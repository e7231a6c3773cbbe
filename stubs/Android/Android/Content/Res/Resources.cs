// Stand-in for the Android platform: Android.Content.Res.Resources of Mono.Android.
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: values from values/*.xml, raw files from raw/, placeholder
    /// drawables. An id the app's resources lack throws NotFoundException, as on Android.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal Resources()
        {
        }

        /// <summary>
        /// The device configuration.
        /// </summary>
        public Configuration Configuration { get; } = new Configuration();

        /// <summary>
        /// The screen's size and density.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// The string resource's text.
        /// </summary>
        public string GetString(int id)
        {
            return ResourceTable.DecodeString(GetValue(id, "string").Value);
        }

        /// <summary>
        /// The integer resource's value.
        /// </summary>
        public int GetInteger(int id)
        {
            string text = GetValue(id, "integer").Value.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The boolean resource's value.
        /// </summary>
        public bool GetBoolean(int id)
        {
            return bool.Parse(GetValue(id, "bool").Value.Trim());
        }

        /// <summary>
        /// Opens the raw resource's file for reading.
        /// </summary>
        public Stream OpenRawResource(int id)
        {
            string name = GetName(id, "raw");
            string file = ResourceTable.FindFile("raw", name);
            if (file == null)
            {
                throw new NotFoundException("File res/raw/" + name + " from resource ID #0x" + id.ToString("x"));
            }
            return File.OpenRead(file);
        }

        /// <summary>
        /// A blank placeholder for the drawable resource.
        /// </summary>
        public Drawable GetDrawable(int id)
        {
            return new Drawable(GetName(id, "drawable"));
        }

        /// <summary>
        /// A blank placeholder for the drawable resource; the theme is ignored.
        /// </summary>
        public Drawable GetDrawable(int id, Theme theme)
        {
            return GetDrawable(id);
        }

        /// <summary>
        /// The entry name of the resource, such as "btnNext" for an id.
        /// </summary>
        public string GetResourceEntryName(int id)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(id, out type, out name))
            {
                throw new NotFoundException("Unable to find resource ID #0x" + id.ToString("x"));
            }
            return name;
        }

        private static string GetName(int id, string expectedType)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(id, out type, out name) || type != expectedType)
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a " + expectedType);
            }
            return name;
        }

        private static XElement GetValue(int id, string expectedType)
        {
            string name = GetName(id, expectedType);
            XElement value = ResourceTable.GetValue(expectedType, name);
            if (value == null)
            {
                throw new NotFoundException(expectedType + " resource ID #0x" + id.ToString("x") + " (" + name + ") has no value");
            }
            string text = value.Value.Trim();
            if (text.StartsWith("@" + expectedType + "/", StringComparison.Ordinal) && !value.HasElements)
            {
                XElement target = ResourceTable.GetValue(expectedType, text.Substring(expectedType.Length + 2));
                if (target != null)
                {
                    return target;
                }
            }
            return value;
        }

        /// <summary>
        /// A theme; the stand-in has no styles.
        /// </summary>
        public class Theme : Java.Lang.Object
        {
            internal Theme()
            {
            }
        }

        /// <summary>
        /// Thrown when a resource does not exist.
        /// </summary>
        public class NotFoundException : Java.Lang.Exception
        {
            /// <summary>
            /// Creates the exception with a message.
            /// </summary>
            public NotFoundException(string message)
                : base(message)
            {
            }
        }
    }
}
