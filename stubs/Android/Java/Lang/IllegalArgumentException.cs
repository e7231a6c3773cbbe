// Stand-in for the Android platform: java.lang.IllegalArgumentException as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Thrown when a method is given an argument it cannot accept.
    /// </summary>
    public class IllegalArgumentException : System.Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public IllegalArgumentException(string message)
            : base(message)
        {
        }
    }
}
