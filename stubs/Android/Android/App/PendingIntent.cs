// Stand-in for the Android platform: Android.App.PendingIntent of Mono.Android.
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// An intent to be sent later on the app's behalf, such as by a notification.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>
        /// The intent.
        /// </summary>
        internal Intent Intent { get; }

        /// <summary>
        /// A pending intent that starts an activity.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent);
        }
    }
}
