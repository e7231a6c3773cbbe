// Stand-in for the Android platform: java.lang.IllegalStateException as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Thrown when a method is called at a time it cannot be.
    /// </summary>
    public class IllegalStateException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public IllegalStateException(string message)
            : base(message)
        {
        }
    }
}
