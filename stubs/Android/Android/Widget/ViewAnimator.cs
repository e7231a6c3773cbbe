// Stand-in for the Android platform: Android.Widget.ViewAnimator of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A group that shows one child at a time; the others are gone.
    /// </summary>
    public class ViewAnimator : FrameLayout
    {
        private int _DisplayedChild;

        /// <summary>
        /// Creates an empty animator.
        /// </summary>
        public ViewAnimator(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates an animator from a layout element.
        /// </summary>
        public ViewAnimator(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The index of the child shown; an index past either end wraps around, as on Android.
        /// </summary>
        public int DisplayedChild
        {
            get
            {
                return _DisplayedChild;
            }
            set
            {
                int count = ChildCount;
                _DisplayedChild = count == 0 ? 0 : value >= count ? 0 : value < 0 ? count - 1 : value;
                for (int i = 0; i < count; i++)
                {
                    GetChildAt(i).Visibility = i == _DisplayedChild ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Adds the child, shown when it is the first and gone otherwise.
        /// </summary>
        internal override void AddViewAt(View child, int index)
        {
            base.AddViewAt(child, index);
            child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
            if (index >= 0 && _DisplayedChild >= index && ChildCount > 1)
            {
                DisplayedChild = _DisplayedChild + 1;
            }
        }
    }
}
