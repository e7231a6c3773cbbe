// Stand-in for the Android platform: Android.App.NotificationChannel of Mono.Android.
namespace Android.App
{
    /// <summary>
    /// A category of notifications.
    /// </summary>
    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Creates the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        /// <summary>
        /// The channel's id.
        /// </summary>
        internal string Id { get; }

        /// <summary>
        /// The name shown to the user.
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// How much the notifications interrupt.
        /// </summary>
        internal NotificationImportance Importance { get; }

        /// <summary>
        /// The description shown to the user.
        /// </summary>
        public string Description { get; set; }
    }
}
