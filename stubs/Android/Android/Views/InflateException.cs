// Stand-in for the Android platform: Android.Views.InflateException of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// Thrown when a layout cannot be inflated.
    /// </summary>
    public class InflateException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public InflateException(string message)
            : base(message)
        {
        }
    }
}
