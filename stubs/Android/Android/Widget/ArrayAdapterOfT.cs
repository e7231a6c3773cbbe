// Stand-in for the Android platform: Android.Widget.ArrayAdapter<T> of Mono.Android.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// An adapter over a list of items of one type.
    /// </summary>
    public class ArrayAdapter<T> : ArrayAdapter
    {
        /// <summary>
        /// Creates an empty adapter whose rows are the layout resource (a text view).
        /// </summary>
        public ArrayAdapter(Context context, int resource)
            : base(context, resource, 0, Enumerable.Empty<object>())
        {
        }

        /// <summary>
        /// Creates an adapter over the items whose rows are the layout resource (a text view).
        /// </summary>
        public ArrayAdapter(Context context, int resource, T[] objects)
            : base(context, resource, 0, objects.Cast<object>())
        {
        }

        /// <summary>
        /// Creates an adapter over the items whose rows are the layout resource with a text view
        /// of the given id.
        /// </summary>
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
            : base(context, resource, textViewResourceId, objects.Cast<object>())
        {
        }

        /// <summary>
        /// The item at the position.
        /// </summary>
        public new T GetItem(int position)
        {
            return (T)Items[position];
        }

        /// <summary>
        /// Adds the item at the end.
        /// </summary>
        public void Add(T @object)
        {
            Items.Add(@object);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Adds the items at the end.
        /// </summary>
        public void AddAll(ICollection<T> collection)
        {
            Items.AddRange(collection.Cast<object>());
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Removes the first occurrence of the item.
        /// </summary>
        public void Remove(T @object)
        {
            Items.Remove(@object);
            NotifyDataSetChanged();
        }
    }
}
