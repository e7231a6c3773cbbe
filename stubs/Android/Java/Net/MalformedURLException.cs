// Stand-in for the Android platform: java.net.MalformedURLException as Mono.Android binds it.
namespace Java.Net
{
    /// <summary>
    /// Thrown when a text is not a valid URL.
    /// </summary>
    public class MalformedURLException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public MalformedURLException(string message)
            : base(message)
        {
        }
    }
}
