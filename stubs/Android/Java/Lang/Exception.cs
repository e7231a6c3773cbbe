// Stand-in for the Android platform: java.lang.Exception as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Base of the Java exceptions that a program may catch.
    /// </summary>
    public class Exception : Throwable
    {
        /// <summary>
        /// Creates the exception without a message.
        /// </summary>
        public Exception()
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public Exception(string message)
            : base(message)
        {
        }
    }
}
