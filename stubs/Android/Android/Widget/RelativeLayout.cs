// Stand-in for the Android platform: Android.Widget.RelativeLayout of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A group that places its children relative to each other.
    /// </summary>
    public class RelativeLayout : ViewGroup
    {
        /// <summary>
        /// Creates an empty relative layout.
        /// </summary>
        public RelativeLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a relative layout from a layout element.
        /// </summary>
        public RelativeLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
