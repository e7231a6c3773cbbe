// Stand-in for the Android platform: the synchronization context of the UI thread
// (Android.App.SyncContext in Mono.Android).
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Posts work to the UI thread's queue; Send waits for it, or runs it at once on the UI
    /// thread.
    /// </summary>
    internal sealed class SyncContext : SynchronizationContext
    {
        /// <summary>
        /// Queues the callback on the UI thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Looper.MainLooper.Post(() => d(state), 0);
        }

        /// <summary>
        /// Runs the callback on the UI thread and waits for it; its exception is rethrown here.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                d(state);
                return;
            }
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0);
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>
        /// The same context: there is one UI thread.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
