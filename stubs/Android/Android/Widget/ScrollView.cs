// Stand-in for the Android platform: Android.Widget.ScrollView of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A group that scrolls its child.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        /// <summary>
        /// Creates an empty scroll view.
        /// </summary>
        public ScrollView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a scroll view from a layout element.
        /// </summary>
        public ScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
