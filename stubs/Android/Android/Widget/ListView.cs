// Stand-in for the Android platform: Android.Widget.ListView of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A list of rows from an adapter. In single choice mode a clicked row becomes the checked
    /// one.
    /// </summary>
    public class ListView : AdapterView
    {
        private IListAdapter _Adapter;

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public ListView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a list from a layout element.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The rows.
        /// </summary>
        public IListAdapter Adapter
        {
            get
            {
                return _Adapter;
            }
            set
            {
                _Adapter = value;
                ResetSelection();
                CheckedItemPosition = -1;
            }
        }

        /// <summary>
        /// How many rows can be checked.
        /// </summary>
        public ChoiceMode ChoiceMode { get; set; }

        /// <summary>
        /// Whether rows' own views may take the focus.
        /// </summary>
        public bool ItemsCanFocus { get; set; }

        /// <summary>
        /// The checked row in single choice mode, or -1.
        /// </summary>
        public int CheckedItemPosition { get; private set; } = -1;

        /// <summary>
        /// The adapter.
        /// </summary>
        internal override IAdapter RawAdapter => _Adapter;

        /// <summary>
        /// Checks the row in single choice mode, then raises ItemClick.
        /// </summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single)
            {
                CheckedItemPosition = position;
            }
            return base.PerformItemClick(view, position, id);
        }
    }
}
