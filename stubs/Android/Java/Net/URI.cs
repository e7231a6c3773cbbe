// Stand-in for the Android platform: java.net.URI as Mono.Android binds it.
namespace Java.Net
{
    /// <summary>
    /// A URI reference.
    /// </summary>
    public sealed class URI : Java.Lang.Object
    {
        private readonly string _Text;

        /// <summary>
        /// Creates the URI from its text.
        /// </summary>
        public URI(string text)
        {
            _Text = text;
        }

        /// <summary>
        /// The URI as a URL.
        /// </summary>
        public URL ToURL()
        {
            return new URL(_Text);
        }

        /// <summary>
        /// The URI's text.
        /// </summary>
        public override string ToString()
        {
            return _Text;
        }
    }
}
