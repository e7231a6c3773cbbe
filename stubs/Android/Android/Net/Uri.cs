// Stand-in for the Android platform: Android.Net.Uri of Mono.Android.
using System;

namespace Android.Net
{
    /// <summary>
    /// A URI reference, kept as its text; parsing never fails, as on Android.
    /// </summary>
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _Text;

        private Uri(string text)
        {
            _Text = text;
        }

        /// <summary>
        /// The URI of the text.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            if (uriString == null)
            {
                throw new ArgumentNullException(nameof(uriString));
            }
            return new Uri(uriString);
        }

        /// <summary>
        /// The scheme, such as "file", or null for a relative reference.
        /// </summary>
        public string Scheme
        {
            get
            {
                int colon = SchemeEnd();
                return colon < 0 ? null : _Text.Substring(0, colon);
            }
        }

        /// <summary>
        /// The decoded path, such as "/sdcard/a b.kml" for "file:///sdcard/a%20b.kml", or null
        /// for an opaque URI.
        /// </summary>
        public string Path
        {
            get
            {
                int start = SchemeEnd() + 1;
                if (start > 0 && (start >= _Text.Length || _Text[start] != '/'))
                {
                    return null;
                }
                if (string.CompareOrdinal(_Text, start, "//", 0, 2) == 0)
                {
                    int slash = _Text.IndexOfAny(new[] { '/', '?', '#' }, start + 2);
                    start = slash < 0 || _Text[slash] != '/' ? _Text.Length : slash;
                }
                int end = _Text.IndexOfAny(new[] { '?', '#' }, start);
                string path = _Text.Substring(start, (end < 0 ? _Text.Length : end) - start);
                return System.Uri.UnescapeDataString(path);
            }
        }

        /// <summary>
        /// The last segment of the path, or null.
        /// </summary>
        public string LastPathSegment
        {
            get
            {
                string path = Path;
                if (path == null)
                {
                    return null;
                }
                string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                return segments.Length == 0 ? null : segments[segments.Length - 1];
            }
        }

        /// <summary>
        /// The text the URI was parsed from.
        /// </summary>
        public override string ToString()
        {
            return _Text;
        }

        /// <summary>
        /// True for a URI of the same text.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Uri other && other._Text == _Text;
        }

        /// <summary>
        /// The text's hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return _Text.GetHashCode();
        }

        private int SchemeEnd()
        {
            for (int i = 0; i < _Text.Length; i++)
            {
                char c = _Text[i];
                if (c == ':')
                {
                    return i > 0 ? i : -1;
                }
                bool valid = char.IsLetter(c) || (i > 0 && (char.IsDigit(c) || c == '+' || c == '-' || c == '.'));
                if (!valid)
                {
                    return -1;
                }
            }
            return -1;
        }
    }
}
