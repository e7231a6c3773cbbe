// Stand-in for the Android platform: java.nio.charset.Charset as Mono.Android binds it.
namespace Java.Nio.Charset
{
    /// <summary>
    /// A character encoding, backed by a .NET Encoding.
    /// </summary>
    public class Charset : Java.Lang.Object
    {
        internal Charset(System.Text.Encoding encoding)
        {
            Encoding = encoding;
        }

        /// <summary>
        /// The .NET encoding that does the work.
        /// </summary>
        internal System.Text.Encoding Encoding { get; }
    }
}
