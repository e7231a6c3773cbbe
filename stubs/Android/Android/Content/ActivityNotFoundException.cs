// Stand-in for the Android platform: Android.Content.ActivityNotFoundException of Mono.Android.
namespace Android.Content
{
    /// <summary>
    /// Thrown when no activity handles an intent.
    /// </summary>
    public class ActivityNotFoundException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the exception without a message.
        /// </summary>
        public ActivityNotFoundException()
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public ActivityNotFoundException(string message)
            : base(message)
        {
        }
    }
}
