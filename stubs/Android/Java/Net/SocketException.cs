// Stand-in for the Android platform: java.net.SocketException as Mono.Android binds it.
namespace Java.Net
{
    /// <summary>
    /// Thrown when a socket operation fails.
    /// </summary>
    public class SocketException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SocketException(string message)
            : base(message)
        {
        }
    }
}
