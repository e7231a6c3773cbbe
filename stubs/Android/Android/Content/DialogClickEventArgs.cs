// Stand-in for the Android platform: Android.Content.DialogClickEventArgs of Mono.Android.
using System;

namespace Android.Content
{
    /// <summary>
    /// A click on a dialog's button.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given button.
        /// </summary>
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>
        /// The button: -1 positive, -2 negative, -3 neutral, as Android's constants.
        /// </summary>
        public int Which { get; }
    }
}
