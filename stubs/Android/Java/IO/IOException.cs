// Stand-in for the Android platform: java.io.IOException as Mono.Android binds it.
namespace Java.IO
{
    /// <summary>
    /// Thrown when a stream or socket operation fails.
    /// </summary>
    public class IOException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public IOException(string message)
            : base(message)
        {
        }
    }
}
