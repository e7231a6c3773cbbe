// Stand-in for the Android platform: java.io.BufferedReader as Mono.Android binds it.
namespace Java.IO
{
    /// <summary>
    /// Reads another reader line by line.
    /// </summary>
    public class BufferedReader : Reader
    {
        /// <summary>
        /// Reads from the given reader.
        /// </summary>
        public BufferedReader(Reader reader)
            : base(reader.Text)
        {
        }

        /// <summary>
        /// The next line without its end, or null at the end of the input.
        /// </summary>
        public virtual string ReadLine()
        {
            return Text.ReadLine();
        }
    }
}
