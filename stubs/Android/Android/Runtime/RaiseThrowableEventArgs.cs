// Stand-in for the Android platform: Android.Runtime.RaiseThrowableEventArgs of Mono.Android.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// An exception that escaped code run on the UI thread.
    /// </summary>
    public class RaiseThrowableEventArgs : EventArgs
    {
        /// <summary>
        /// Wraps the exception.
        /// </summary>
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// The exception.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Set by a handler that has dealt with the exception.
        /// </summary>
        public bool Handled { get; set; }
    }
}
