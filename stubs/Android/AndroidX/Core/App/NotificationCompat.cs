// Stand-in for the Android platform: AndroidX.Core.App.NotificationCompat of AndroidX Core.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Notifications that work on every API level.
    /// </summary>
    public class NotificationCompat : Java.Lang.Object
    {
        private NotificationCompat()
        {
        }

        /// <summary>
        /// Builds a notification.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly string _ChannelId;
            private bool _AutoCancel;
            private PendingIntent _ContentIntent;
            private string _Title;
            private string _Text;
            private int _SmallIcon;

            /// <summary>
            /// Starts a notification of the channel.
            /// </summary>
            public Builder(Context context, string channelId)
            {
                _ChannelId = channelId;
            }

            /// <summary>
            /// Whether a tap removes the notification.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                _AutoCancel = autoCancel;
                return this;
            }

            /// <summary>
            /// What a tap sends.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                _ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// The title.
            /// </summary>
            public Builder SetContentTitle(string title)
            {
                _Title = title;
                return this;
            }

            /// <summary>
            /// The text.
            /// </summary>
            public Builder SetContentText(string text)
            {
                _Text = text;
                return this;
            }

            /// <summary>
            /// The small icon's drawable resource.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                _SmallIcon = icon;
                return this;
            }

            /// <summary>
            /// The notification.
            /// </summary>
            public Notification Build()
            {
                return new Notification(_ChannelId, _Title, _Text, _SmallIcon, _ContentIntent, _AutoCancel);
            }
        }
    }
}
