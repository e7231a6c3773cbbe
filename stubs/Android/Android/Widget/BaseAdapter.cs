// Stand-in for the Android platform: Android.Widget.BaseAdapter of Mono.Android.
using System;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Base of adapters for lists and spinners.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>
        /// Creates the adapter.
        /// </summary>
        protected BaseAdapter()
        {
        }

        /// <summary>
        /// Raised by NotifyDataSetChanged and NotifyDataSetInvalidated, for the views that show
        /// the adapter.
        /// </summary>
        internal event EventHandler DataSetChanged;

        /// <summary>
        /// The number of items.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// The item at the position.
        /// </summary>
        public abstract Java.Lang.Object GetItem(int position);

        /// <summary>
        /// The id of the item at the position.
        /// </summary>
        public abstract long GetItemId(int position);

        /// <summary>
        /// A view showing the item at the position.
        /// </summary>
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// Tells the views that show the adapter that the items changed.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells the views that show the adapter that the items are no longer valid.
        /// </summary>
        public virtual void NotifyDataSetInvalidated()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
