// Stand-in for the Android platform: Android.Runtime.AndroidEnvironment of Mono.Android.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// The hook for exceptions that escape code run on the UI thread.
    /// </summary>
    public static class AndroidEnvironment
    {
        /// <summary>
        /// Raised on the UI thread with each exception that escapes work the UI thread runs.
        /// </summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>
        /// Offers the exception to the handlers; true when one of them set Handled.
        /// </summary>
        internal static bool RaiseUnhandledException(Exception exception)
        {
            EventHandler<RaiseThrowableEventArgs> handlers = UnhandledExceptionRaiser;
            if (handlers == null)
            {
                return false;
            }
            RaiseThrowableEventArgs args = new RaiseThrowableEventArgs(exception);
            handlers(null, args);
            return args.Handled;
        }
    }
}
