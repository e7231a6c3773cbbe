// Stand-in for the Android platform: Android.Widget.ArrayAdapter of Mono.Android.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// An adapter over a list of items. Each row is the layout resource with the item's text
    /// (ToString) in its text view (the one with textViewResourceId, or the layout's root).
    /// Adding, removing and clearing notify the views at once, as on Android.
    /// </summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context _Context;
        private readonly int _Resource;
        private readonly int _TextViewResourceId;

        internal ArrayAdapter(Context context, int resource, int textViewResourceId, IEnumerable<object> objects)
        {
            _Context = context;
            _Resource = resource;
            _TextViewResourceId = textViewResourceId;
            Items = new List<object>(objects);
        }

        /// <summary>
        /// The number of items.
        /// </summary>
        public override int Count => Items.Count;

        /// <summary>
        /// The items.
        /// </summary>
        internal List<object> Items { get; }

        /// <summary>
        /// The item at the position as a Java object.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return Java.Lang.Object.Wrap(Items[position]);
        }

        /// <summary>
        /// The position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A row showing the item's text.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? LayoutInflater.From(_Context).Inflate(_Resource, parent, false);
            TextView text = _TextViewResourceId == 0 ? (TextView)view : view.FindViewById<TextView>(_TextViewResourceId);
            text.Text = Items[position]?.ToString() ?? string.Empty;
            return view;
        }

        /// <summary>
        /// Removes all items.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            NotifyDataSetChanged();
        }
    }
}
