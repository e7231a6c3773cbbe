// Stand-in for the Android platform: Android.App.Activity of Mono.Android.
using System;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A screen of the app and the context its code runs in.
    /// </summary>
    public class Activity : Context
    {
        /// <summary>
        /// Runs the action on the UI thread. The stand-in has no UI thread yet, so the action
        /// runs at once on the calling thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            action();
        }
    }
}
