// Stand-in for the Android platform: java.lang.Throwable as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Base of the Java exceptions and errors; a .NET exception, as in Mono.Android.
    /// </summary>
    public class Throwable : System.Exception
    {
        /// <summary>
        /// Creates the throwable without a message.
        /// </summary>
        public Throwable()
        {
        }

        /// <summary>
        /// Creates the throwable with a message.
        /// </summary>
        public Throwable(string message)
            : base(message)
        {
        }
    }
}
