// Stand-in for the Android platform: Android.App.Application of Mono.Android.
using System.Threading;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// The app's process-wide context.
    /// </summary>
    public class Application : Context
    {
        /// <summary>
        /// Creates the application; the host does it once.
        /// </summary>
        public Application()
        {
        }

        /// <summary>
        /// The application's context.
        /// </summary>
        public static Context Context => ActivityThread.Application;

        /// <summary>
        /// The UI thread's synchronization context: posted work runs on the UI thread in order.
        /// </summary>
        public static SynchronizationContext SynchronizationContext { get; } = new SyncContext();
    }
}
