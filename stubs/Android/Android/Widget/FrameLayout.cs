// Stand-in for the Android platform: Android.Widget.FrameLayout of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A group that stacks its children.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        /// <summary>
        /// Creates an empty frame layout.
        /// </summary>
        public FrameLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a frame layout from a layout element.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
