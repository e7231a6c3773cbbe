// Stand-in for the Android platform: Android.Util.Log of Mono.Android.
using System;

namespace Android.Util
{
    /// <summary>
    /// The system log; the stand-in writes each entry as one line on standard error, in
    /// logcat's brief form ("D/tag: message").
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Logs a debug message; returns the number of characters written.
        /// </summary>
        public static int Debug(string tag, string msg)
        {
            return Write('D', tag, msg, null);
        }

        /// <summary>
        /// Logs a debug message formatted with the arguments.
        /// </summary>
        public static int Debug(string tag, string format, params object[] args)
        {
            return Write('D', tag, string.Format(format, args), null);
        }

        /// <summary>
        /// Logs an information message.
        /// </summary>
        public static int Info(string tag, string msg)
        {
            return Write('I', tag, msg, null);
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        public static int Error(string tag, string msg)
        {
            return Write('E', tag, msg, null);
        }

        /// <summary>
        /// Logs an error message with the exception that caused it.
        /// </summary>
        public static int Error(string tag, string msg, Java.Lang.Throwable tr)
        {
            return Write('E', tag, msg, tr);
        }

        private static int Write(char priority, string tag, string msg, Exception exception)
        {
            string line = priority + "/" + tag + ": " + msg + (exception == null ? string.Empty : Environment.NewLine + exception);
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }
}
