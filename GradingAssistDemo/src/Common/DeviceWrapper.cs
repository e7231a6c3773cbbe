/*
 * Adapts an Android Context to IFormsDevice. Repeating work runs on System.Threading timers, while
 * event firing and queued actions are posted to the UI thread through the context cast to an
 * Activity, so the context must be an Activity.
 */
using Android.App;
using Android.Content;
using DrataNix;
using System;
using System.Collections.Generic;
using System.Threading;

namespace GradingAssistDemo.Common
{
    public class DeviceWrapper : IFormsDevice
    {
        Context _Context;
        /// <summary>
        /// Holds a reference to each started timer so it is not garbage collected while it should
        /// still tick; the lock guards calls from different threads.
        /// </summary>
        private readonly List<Timer> _timers = new List<Timer>();

        public DeviceWrapper(Context context)
        {
            _Context = context;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // A due time of 0 runs the callback at once, then again every interval on a
            // thread-pool thread.
            Timer timer = new Timer(state => { callback.Invoke(); }, null, 0, Convert.ToInt32(interval.TotalMilliseconds));
            lock (_timers)
            {
                _timers.Add(timer);
            }
        }

        public void FireOnUiThread(Delegate del, object sender, EventArgs e)
        {
            (((Activity)_Context)).RunOnUiThread(() =>
            {
                EventsHelper.Fire(del, sender, e);
            });
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            ((Activity)_Context).RunOnUiThread(action);
        }
    }
}
