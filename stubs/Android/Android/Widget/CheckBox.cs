// Stand-in for the Android platform: Android.Widget.CheckBox of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A check box.
    /// </summary>
    public class CheckBox : CompoundButton
    {
        /// <summary>
        /// Creates an unchecked check box.
        /// </summary>
        public CheckBox(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates one from a layout element.
        /// </summary>
        public CheckBox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
