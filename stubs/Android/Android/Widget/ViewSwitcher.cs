// Stand-in for the Android platform: Android.Widget.ViewSwitcher of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// An animator of two children.
    /// </summary>
    public class ViewSwitcher : ViewAnimator
    {
        /// <summary>
        /// Creates an empty view switcher.
        /// </summary>
        public ViewSwitcher(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a view switcher from a layout element.
        /// </summary>
        public ViewSwitcher(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
