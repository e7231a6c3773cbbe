// Stand-in for the Android platform: Android.App.ActivityAttribute of Mono.Android.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares an activity in the app's manifest. The host starts the one with MainLauncher.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        /// <summary>
        /// The activity's title, literal or "@string/...".
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Whether the launcher starts the app with this activity.
        /// </summary>
        public bool MainLauncher { get; set; }
    }
}
