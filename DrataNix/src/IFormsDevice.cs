using System;
namespace DrataNix
{
    /// <summary>
    /// This class is used to abstract out the calls needed for 
    /// a Winforms library to work.  We could potentially pass
    /// in the Form itself, but that would tie us in more directly
    /// than we care to be.  We need object with these capabilities.
    /// </summary>
    public interface IFormsDevice
    {
        /// <summary>
        /// Since our stuff doesn't have timers, we need to abstract away
        /// that portion of the API.  Using a winforms "Control" would be the
        /// same thing in WM and PC.
        /// 
        /// This needs to reside here so we can post events back to the main GUI
        /// thread.
        /// </summary>
        /// <param name="interval">The amount of time the timer will wait before firing the event</param>
        /// <param name="callback">The function to be called that will get the GUI thread</param>
        void StartTimer(TimeSpan interval, Func<bool> callback);

        /// <summary>
        /// Raises del with sender and e on the UI thread. A null delegate goes to EventsHelper.Fire
        /// in the shown callers' path.
        /// </summary>
        void FireOnUiThread(Delegate del, object sender, EventArgs e);

        /// <summary>
        /// Runs the action asynchronously on the main thread.
        /// </summary>
        void BeginInvokeOnMainThread(Action action);
    }
}
