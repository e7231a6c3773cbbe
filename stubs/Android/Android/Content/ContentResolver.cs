// Stand-in for the Android platform: Android.Content.ContentResolver of Mono.Android.
using System.IO;

namespace Android.Content
{
    /// <summary>
    /// Opens the content that Uris name. The stand-in's documents are the host's files, named by
    /// file:// Uris.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        private ContentResolver()
        {
        }

        /// <summary>
        /// Opens the file a file:// Uri names for reading; throws FileNotFoundException when it
        /// does not exist or the Uri is of another kind.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri == null || uri.Scheme != "file")
            {
                throw new FileNotFoundException("No content provider: " + uri);
            }
            return File.OpenRead(uri.Path);
        }
    }
}
