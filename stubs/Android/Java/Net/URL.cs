// Stand-in for the Android platform: java.net.URL as Mono.Android binds it.
using System;

namespace Java.Net
{
    /// <summary>
    /// An absolute URL, such as a map tile's address.
    /// </summary>
    public class URL : Java.Lang.Object
    {
        private readonly string _Spec;

        /// <summary>
        /// Parses an absolute URL; throws MalformedURLException for anything else, as Java does.
        /// </summary>
        public URL(string spec)
        {
            Uri parsed;
            if (spec == null || !Uri.TryCreate(spec, UriKind.Absolute, out parsed))
            {
                throw new MalformedURLException("no protocol: " + spec);
            }
            _Spec = spec;
        }

        /// <summary>
        /// The URL's text as given.
        /// </summary>
        public override string ToString()
        {
            return _Spec;
        }
    }
}
