// Stand-in for the Android platform: Android.Widget.TableRow of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A row of a table.
    /// </summary>
    public class TableRow : LinearLayout
    {
        /// <summary>
        /// Creates an empty table row.
        /// </summary>
        public TableRow(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a table row from a layout element.
        /// </summary>
        public TableRow(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
