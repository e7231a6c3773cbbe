// Stand-in for the Android platform: java.io.InputStreamReader as Mono.Android binds it.
namespace Java.IO
{
    /// <summary>
    /// Decodes the bytes of a stream as characters in a charset.
    /// </summary>
    public class InputStreamReader : Reader
    {
        /// <summary>
        /// Reads the stream in the given charset.
        /// </summary>
        public InputStreamReader(System.IO.Stream stream, Java.Nio.Charset.Charset charset)
            : base(new System.IO.StreamReader(stream, charset.Encoding))
        {
        }
    }
}
