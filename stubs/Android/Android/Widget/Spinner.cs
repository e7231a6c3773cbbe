// Stand-in for the Android platform: Android.Widget.Spinner of Mono.Android.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A drop-down choice. Giving it an adapter with items selects the first one (raising
    /// ItemSelected), as on Android.
    /// </summary>
    public class Spinner : AdapterView
    {
        private ISpinnerAdapter _Adapter;

        /// <summary>
        /// Creates an empty spinner.
        /// </summary>
        public Spinner(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a spinner from a layout element.
        /// </summary>
        public Spinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The choices.
        /// </summary>
        public ISpinnerAdapter Adapter
        {
            get
            {
                return _Adapter;
            }
            set
            {
                _Adapter = value;
                ResetSelection();
                if (Count > 0)
                {
                    SelectPosition(0);
                }
            }
        }

        /// <summary>
        /// The adapter.
        /// </summary>
        internal override IAdapter RawAdapter => _Adapter;
    }
}
