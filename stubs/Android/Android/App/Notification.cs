// Stand-in for the Android platform: Android.App.Notification of Mono.Android.
namespace Android.App
{
    /// <summary>
    /// A notification as built by a builder.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        internal Notification(string channelId, string title, string text, int smallIcon, PendingIntent contentIntent, bool autoCancel)
        {
            ChannelId = channelId;
            Title = title;
            Text = text;
            SmallIcon = smallIcon;
            ContentIntent = contentIntent;
            AutoCancel = autoCancel;
        }

        /// <summary>
        /// The channel.
        /// </summary>
        internal string ChannelId { get; }

        /// <summary>
        /// The title.
        /// </summary>
        internal string Title { get; }

        /// <summary>
        /// The text.
        /// </summary>
        internal string Text { get; }

        /// <summary>
        /// The small icon's resource id.
        /// </summary>
        internal int SmallIcon { get; }

        /// <summary>
        /// What a tap sends.
        /// </summary>
        internal PendingIntent ContentIntent { get; }

        /// <summary>
        /// Whether a tap removes the notification.
        /// </summary>
        internal bool AutoCancel { get; }

        /// <summary>
        /// Builds notifications with the platform's API; the app uses NotificationCompat's.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            internal Builder()
            {
            }
        }
    }
}
