// Stand-in for the Android platform: Android.Widget.LinearLayout of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A group that lays its children out in a row or a column.
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        /// <summary>
        /// Creates an empty linear layout.
        /// </summary>
        public LinearLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a linear layout from a layout element.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
