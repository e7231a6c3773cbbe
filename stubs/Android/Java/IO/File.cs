// Stand-in for the Android platform: java.io.File as Mono.Android binds it.
namespace Java.IO
{
    /// <summary>
    /// A path in the file system; the stand-in's paths are the host's.
    /// </summary>
    public class File : Java.Lang.Object
    {
        private readonly string _Path;

        /// <summary>
        /// Wraps the given path; the file need not exist.
        /// </summary>
        public File(string pathname)
        {
            _Path = pathname;
        }

        /// <summary>
        /// The path made absolute.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(_Path);

        /// <summary>
        /// The file's "file:" URI.
        /// </summary>
        public Java.Net.URI ToURI()
        {
            return new Java.Net.URI(new System.Uri(AbsolutePath).AbsoluteUri);
        }

        /// <summary>
        /// The path as given.
        /// </summary>
        public override string ToString()
        {
            return _Path;
        }
    }
}
