// Stand-in for the Android platform: Android.Widget.Button of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A push button.
    /// </summary>
    public class Button : TextView
    {
        /// <summary>
        /// Creates a button.
        /// </summary>
        public Button(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a button from a layout element.
        /// </summary>
        public Button(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
