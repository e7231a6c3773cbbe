// Stand-in for the Android platform: Android.App.PendingIntentFlags of Mono.Android.
using System;

namespace Android.App
{
    /// <summary>
    /// Options of a pending intent; the values are Android's.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        /// <summary>
        /// The intent cannot be changed by whoever sends it.
        /// </summary>
        Immutable = 67108864
    }
}
