using System.Collections.Generic;
using System.IO;
using Android.Content;

namespace CaltaNo
{
    /// <summary>
    /// Reads documents that the user picked.
    /// </summary>
    public static class UriExtensions
    {
        public static string ReadAllText(this Android.Net.Uri uri, Context context)
        {
            using (var reader = new StreamReader(context.ContentResolver.OpenInputStream(uri)))
            {
                return reader.ReadToEnd();
            }
        }

        public static string[] ReadAllLines(this Android.Net.Uri uri, Context context)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(context.ContentResolver.OpenInputStream(uri)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }
            return lines.ToArray();
        }

        /// <summary>
        /// The file's path, or null when the document is not a file.
        /// </summary>
        public static string GetActualFilePath(this Android.Net.Uri uri, Context context)
        {
            return uri.Scheme == "file" ? uri.Path : null;
        }

        /// <summary>
        /// The extension without its dot, e.g. "kml".
        /// </summary>
        public static string GetFileExtension(this Android.Net.Uri uri, Context context)
        {
            return Path.GetExtension(uri.LastPathSegment ?? string.Empty).TrimStart('.');
        }
    }
}
