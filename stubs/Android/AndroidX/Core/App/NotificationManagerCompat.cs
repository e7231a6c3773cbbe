// Stand-in for the Android platform: AndroidX.Core.App.NotificationManagerCompat of AndroidX Core.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Posts and cancels notifications through the notification service; posting prints one
    /// line "notification: TITLE: TEXT" on standard output.
    /// </summary>
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private NotificationManagerCompat()
        {
        }

        /// <summary>
        /// The manager for the context.
        /// </summary>
        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Shows the notification under the id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            NotificationManager.Instance.Post(id, notification);
        }

        /// <summary>
        /// Removes the notification with the id.
        /// </summary>
        public void Cancel(int id)
        {
            NotificationManager.Instance.Remove(id);
        }
    }
}
