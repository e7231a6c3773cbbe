// Stand-in for the Android platform: Android.App.ListActivity of Mono.Android.
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// An activity whose content is a list; a click on a row calls OnListItemClick.
    /// </summary>
    public class ListActivity : Activity
    {
        private ListView _ListView;

        /// <summary>
        /// Creates the activity.
        /// </summary>
        public ListActivity()
        {
        }

        /// <summary>
        /// The list's rows.
        /// </summary>
        public IListAdapter ListAdapter
        {
            get
            {
                return ListView.Adapter;
            }
            set
            {
                ListView.Adapter = value;
            }
        }

        /// <summary>
        /// The list, made the content when first asked for.
        /// </summary>
        public ListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new ListView(this) { Id = Android.Resource.Id.List };
                    _ListView.ItemClick += (sender, e) => OnListItemClick(_ListView, e.View, e.Position, e.Id);
                    SetContentView(_ListView);
                }
                return _ListView;
            }
        }

        /// <summary>
        /// Called when a row is clicked.
        /// </summary>
        protected virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }
    }
}
