// Stand-in for the Android platform: Android.Content.ClipData of Mono.Android.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// The items a picker returned.
    /// </summary>
    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> _Items = new List<Item>();

        /// <summary>
        /// Creates the clip with one item for each Uri.
        /// </summary>
        internal ClipData(IEnumerable<Android.Net.Uri> uris)
        {
            foreach (Android.Net.Uri uri in uris)
            {
                _Items.Add(new Item(uri));
            }
        }

        /// <summary>
        /// The number of items.
        /// </summary>
        public int ItemCount => _Items.Count;

        /// <summary>
        /// The item at the index.
        /// </summary>
        public Item GetItemAt(int index)
        {
            return _Items[index];
        }

        /// <summary>
        /// One item of a clip.
        /// </summary>
        public class Item : Java.Lang.Object
        {
            internal Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            /// <summary>
            /// The item's Uri.
            /// </summary>
            public Android.Net.Uri Uri { get; }
        }
    }
}
