// Stand-in for the Android platform: Android.Widget.SeekBar of Mono.Android.
using System;
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A progress bar the user drags. Every change of the progress raises ProgressChanged:
    /// from code with FromUser false, from the host acting for the user (SetProgressFromUser)
    /// with FromUser true.
    /// </summary>
    public class SeekBar : ProgressBar
    {
        /// <summary>
        /// Creates a seek bar at 0 of 100.
        /// </summary>
        public SeekBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a seek bar from a layout element.
        /// </summary>
        public SeekBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised after each change of the progress.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Moves the bar as the user would (the host's progress command).
        /// </summary>
        public void SetProgressFromUser(int progress)
        {
            SetProgressInternal(progress, true);
        }

        /// <summary>
        /// Raises ProgressChanged.
        /// </summary>
        internal override void OnProgressRefresh(bool fromUser)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        /// <summary>
        /// Arguments of ProgressChanged.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            /// <summary>
            /// The seek bar.
            /// </summary>
            public SeekBar SeekBar { get; }

            /// <summary>
            /// The new progress.
            /// </summary>
            public int Progress { get; }

            /// <summary>
            /// True when the user moved the bar.
            /// </summary>
            public bool FromUser { get; }
        }
    }
}
