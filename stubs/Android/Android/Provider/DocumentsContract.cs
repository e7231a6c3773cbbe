// Stand-in for the Android platform: Android.Provider.DocumentsContract of Mono.Android.
using Android.Content;

namespace Android.Provider
{
    /// <summary>
    /// The contract of document providers. The stand-in's documents are the host's files that
    /// the picker returns as file:// Uris.
    /// </summary>
    public static class DocumentsContract
    {
        /// <summary>
        /// True for a file:// Uri of an existing file.
        /// </summary>
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri)
        {
            return uri != null && uri.Scheme == "file" && System.IO.File.Exists(uri.Path);
        }
    }
}
