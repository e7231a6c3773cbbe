// Stand-in for the Android platform: Android.Widget.AdapterView of Mono.Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view whose rows come from an adapter. A selection change raises ItemSelected on the UI
    /// thread after the change, as Android reports it on the next layout.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        private readonly Dictionary<int, View> _Rows = new Dictionary<int, View>();
        private IAdapter _RowsAdapter;
        private int _SelectedItemPosition = -1;

        /// <summary>
        /// Creates the view.
        /// </summary>
        protected AdapterView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from a layout element.
        /// </summary>
        protected AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised when the selected row changes.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Raised by PerformItemClick.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// The number of rows.
        /// </summary>
        public int Count => RawAdapter?.Count ?? 0;

        /// <summary>
        /// The selected row, or -1.
        /// </summary>
        internal int SelectedItemPosition => _SelectedItemPosition;

        /// <summary>
        /// The selected row's item, or null.
        /// </summary>
        public Java.Lang.Object SelectedItem => _SelectedItemPosition >= 0 && _SelectedItemPosition < Count ? RawAdapter.GetItem(_SelectedItemPosition) : null;

        /// <summary>
        /// The adapter, whatever its kind.
        /// </summary>
        internal abstract IAdapter RawAdapter { get; }

        /// <summary>
        /// The row's view as the adapter gives it, handed the view it gave last for the row to
        /// reuse, as a list recycles its rows.
        /// </summary>
        internal View GetRowView(int position)
        {
            if (_RowsAdapter != RawAdapter)
            {
                _Rows.Clear();
                _RowsAdapter = RawAdapter;
            }
            View old;
            _Rows.TryGetValue(position, out old);
            return _Rows[position] = RawAdapter.GetView(position, old, this);
        }

        /// <summary>
        /// Selects the row; a change raises ItemSelected.
        /// </summary>
        public virtual void SetSelection(int position)
        {
            SelectPosition(position);
        }

        /// <summary>
        /// Acts as a click on the row (the host's select command for lists): raises ItemClick;
        /// true when there were handlers.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            EventHandler<ItemClickEventArgs> handlers = ItemClick;
            if (handlers == null)
            {
                return false;
            }
            handlers(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>
        /// Makes the position the selected one and queues ItemSelected when it changed.
        /// </summary>
        internal void SelectPosition(int position)
        {
            if (position == _SelectedItemPosition || position < -1 || position >= Count)
            {
                return;
            }
            _SelectedItemPosition = position;
            if (position < 0)
            {
                return;
            }
            long id = RawAdapter.GetItemId(position);
            Android.OS.Looper.MainLooper.Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, id)), 0);
        }

        /// <summary>
        /// Forgets the selection, as when the adapter changes.
        /// </summary>
        internal void ResetSelection()
        {
            _SelectedItemPosition = -1;
        }

        /// <summary>
        /// Arguments of ItemSelected.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>
            /// The adapter view.
            /// </summary>
            public AdapterView Parent { get; }

            /// <summary>
            /// The row's view, or null.
            /// </summary>
            public View View { get; }

            /// <summary>
            /// The row.
            /// </summary>
            public int Position { get; }

            /// <summary>
            /// The row's item id.
            /// </summary>
            public long Id { get; }
        }

        /// <summary>
        /// Arguments of ItemClick.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>
            /// The adapter view.
            /// </summary>
            public AdapterView Parent { get; }

            /// <summary>
            /// The row's view, or null.
            /// </summary>
            public View View { get; }

            /// <summary>
            /// The row.
            /// </summary>
            public int Position { get; }

            /// <summary>
            /// The row's item id.
            /// </summary>
            public long Id { get; }
        }
    }
}
