// Stand-in for the Android platform: Android.Widget.AutoCompleteTextView of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// An edit box that offers the items of its adapter as suggestions.
    /// </summary>
    public class AutoCompleteTextView : EditText
    {
        /// <summary>
        /// Creates an empty box.
        /// </summary>
        public AutoCompleteTextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a box from a layout element.
        /// </summary>
        public AutoCompleteTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The suggestions.
        /// </summary>
        public IListAdapter Adapter { get; set; }
    }
}
