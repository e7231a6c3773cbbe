// Stand-in for the Android platform: Android.Widget.EditText of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A text view the user types into; the host's type command sets its Text.
    /// </summary>
    public class EditText : TextView
    {
        /// <summary>
        /// Creates an empty edit box.
        /// </summary>
        public EditText(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates an edit box from a layout element.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
