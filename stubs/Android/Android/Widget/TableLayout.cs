// Stand-in for the Android platform: Android.Widget.TableLayout of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A group of table rows.
    /// </summary>
    public class TableLayout : LinearLayout
    {
        /// <summary>
        /// Creates an empty table.
        /// </summary>
        public TableLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a table from a layout element.
        /// </summary>
        public TableLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
