// Stand-in for the Android platform: Android.Widget.IAdapter of Mono.Android.
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// The items of a list or spinner and the views that show them.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// The number of items.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The item at the position.
        /// </summary>
        Java.Lang.Object GetItem(int position);

        /// <summary>
        /// The id of the item at the position.
        /// </summary>
        long GetItemId(int position);

        /// <summary>
        /// A view showing the item at the position, reusing convertView when given.
        /// </summary>
        View GetView(int position, View convertView, ViewGroup parent);
    }
}
