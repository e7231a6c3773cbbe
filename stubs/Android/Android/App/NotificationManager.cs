// Stand-in for the Android platform: Android.App.NotificationManager of Mono.Android.
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>
    /// The notification service: keeps the channels and the notifications posted (by id).
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        private readonly object _Lock = new object();
        private readonly Dictionary<string, NotificationChannel> _Channels = new Dictionary<string, NotificationChannel>();
        private readonly SortedDictionary<int, Notification> _Active = new SortedDictionary<int, Notification>();

        private NotificationManager()
        {
        }

        /// <summary>
        /// The notifications shown, by id.
        /// </summary>
        internal IReadOnlyDictionary<int, Notification> Active
        {
            get
            {
                lock (_Lock)
                {
                    return new Dictionary<int, Notification>(_Active);
                }
            }
        }

        /// <summary>
        /// Creates or updates the channel.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_Lock)
            {
                _Channels[channel.Id] = channel;
            }
        }

        /// <summary>
        /// Shows the notification under the id, replacing one with the same id, and prints one
        /// line "notification: TITLE: TEXT" on standard output.
        /// </summary>
        internal void Post(int id, Notification notification)
        {
            lock (_Lock)
            {
                _Active[id] = notification;
            }
            System.Console.WriteLine("notification: " + notification.Title + ": " + notification.Text);
        }

        /// <summary>
        /// Removes the notification with the id.
        /// </summary>
        internal void Remove(int id)
        {
            lock (_Lock)
            {
                _Active.Remove(id);
            }
        }
    }
}
