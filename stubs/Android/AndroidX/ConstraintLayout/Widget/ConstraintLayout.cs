// Stand-in for the Android platform: AndroidX.ConstraintLayout.Widget.ConstraintLayout of
// AndroidX ConstraintLayout.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    /// <summary>
    /// A group that places its children by constraints; layouts use it as
    /// androidx.constraintlayout.widget.ConstraintLayout.
    /// </summary>
    public class ConstraintLayout : ViewGroup
    {
        /// <summary>
        /// Creates an empty layout.
        /// </summary>
        public ConstraintLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a layout from a layout element.
        /// </summary>
        public ConstraintLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
