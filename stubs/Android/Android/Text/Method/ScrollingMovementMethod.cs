// Stand-in for the Android platform: Android.Text.Method.ScrollingMovementMethod of Mono.Android.
namespace Android.Text.Method
{
    /// <summary>
    /// Lets a text view scroll its text.
    /// </summary>
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        /// <summary>
        /// Creates the method.
        /// </summary>
        public ScrollingMovementMethod()
        {
        }
    }
}
