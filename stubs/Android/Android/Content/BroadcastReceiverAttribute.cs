// Stand-in for the Android platform: Android.Content.BroadcastReceiverAttribute of Mono.Android.
using System;

namespace Android.Content
{
    /// <summary>
    /// Declares a broadcast receiver in the app's manifest; the stand-in only keeps the values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        /// <summary>
        /// Whether the system may create the receiver.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Whether other apps may send broadcasts to it.
        /// </summary>
        public bool Exported { get; set; }
    }
}
