// Stand-in for the Android platform: Android.Media.MediaPlayer of Mono.Android.
using System;
using Android.Content;
using Android.Content.Res;

namespace Android.Media
{
    /// <summary>
    /// Plays a raw sound resource: starting it prints one line "sound: NAME" on standard output,
    /// and the sound is over at once.
    /// </summary>
    public class MediaPlayer : Java.Lang.Object
    {
        private readonly string _Name;

        private MediaPlayer(string name)
        {
            _Name = name;
        }

        /// <summary>
        /// Raised when playing fails; the stand-in never fails.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// False: the stand-in's sounds end as soon as they start.
        /// </summary>
        public bool IsPlaying => false;

        /// <summary>
        /// A player for the raw resource, or null when it is not one, as on Android.
        /// </summary>
        public static MediaPlayer Create(Context context, int resid)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(resid, out type, out name) || type != "raw")
            {
                return null;
            }
            return new MediaPlayer(name);
        }

        /// <summary>
        /// Plays the sound: prints its line.
        /// </summary>
        public void Start()
        {
            Console.WriteLine("sound: " + _Name);
        }

        /// <summary>
        /// Stops playing.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Prepares the player to start again.
        /// </summary>
        public void Prepare()
        {
        }

        /// <summary>
        /// Frees the player.
        /// </summary>
        public void Release()
        {
        }

        /// <summary>
        /// Arguments of Error.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ErrorEventArgs(bool handled)
            {
                Handled = handled;
            }

            /// <summary>
            /// Whether the error was dealt with.
            /// </summary>
            public bool Handled { get; set; }
        }
    }
}
