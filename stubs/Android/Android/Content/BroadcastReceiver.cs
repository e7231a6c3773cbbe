// Stand-in for the Android platform: Android.Content.BroadcastReceiver of Mono.Android.
namespace Android.Content
{
    /// <summary>
    /// Receives the broadcasts it is registered for through Context.RegisterReceiver.
    /// </summary>
    public abstract class BroadcastReceiver
    {
        /// <summary>
        /// Called with each broadcast that matches one of the receiver's filters.
        /// </summary>
        public abstract void OnReceive(Context context, Intent intent);
    }
}
