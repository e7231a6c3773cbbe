// Stand-in for the Android platform: AndroidX.Core.Content.ContextCompat of AndroidX Core.
namespace AndroidX.Core.Content
{
    /// <summary>
    /// Context helpers that work on every API level; the app only imports them.
    /// </summary>
    public class ContextCompat : Java.Lang.Object
    {
        private ContextCompat()
        {
        }
    }
}
