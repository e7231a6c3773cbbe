// Stand-in for the Android platform: Android.Widget.Switch of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A two-state switch.
    /// </summary>
    public class Switch : CompoundButton
    {
        /// <summary>
        /// Creates an unchecked switch.
        /// </summary>
        public Switch(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates one from a layout element.
        /// </summary>
        public Switch(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
