// Stand-in for the Android platform: Android.Webkit.MimeTypeMap of Mono.Android.
using System.Collections.Generic;

namespace Android.Webkit
{
    /// <summary>
    /// Maps file extensions to MIME types, with Android's table for the types the app uses.
    /// </summary>
    public class MimeTypeMap : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> _Types = new Dictionary<string, string>
        {
            { "kml", "application/vnd.google-earth.kml+xml" },
            { "kmz", "application/vnd.google-earth.kmz" },
            { "txt", "text/plain" },
            { "csv", "text/comma-separated-values" },
            { "xml", "text/xml" },
            { "png", "image/png" },
            { "jpg", "image/jpeg" },
            { "jpeg", "image/jpeg" },
            { "bmp", "image/x-ms-bmp" }
        };

        private MimeTypeMap()
        {
        }

        /// <summary>
        /// The one map.
        /// </summary>
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>
        /// The MIME type of the extension (without the dot), or null when unknown.
        /// </summary>
        public string GetMimeTypeFromExtension(string extension)
        {
            string type;
            return extension != null && _Types.TryGetValue(extension.ToLowerInvariant(), out type) ? type : null;
        }
    }
}
