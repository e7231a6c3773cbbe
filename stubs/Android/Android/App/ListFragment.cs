// Stand-in for the Android platform: Android.App.ListFragment of Mono.Android.
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A fragment whose view is a list; a click on a row calls OnListItemClick.
    /// </summary>
    public class ListFragment : Fragment
    {
        private IListAdapter _ListAdapter;
        private ListView _ListView;

        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public ListFragment()
        {
        }

        /// <summary>
        /// The list's rows.
        /// </summary>
        public IListAdapter ListAdapter
        {
            get
            {
                return _ListAdapter;
            }
            set
            {
                _ListAdapter = value;
                if (_ListView != null)
                {
                    _ListView.Adapter = value;
                }
            }
        }

        /// <summary>
        /// The list, once the view is created.
        /// </summary>
        public ListView ListView => _ListView;

        /// <summary>
        /// Creates the list.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _ListView = new ListView(Activity) { Id = Android.Resource.Id.List, Adapter = _ListAdapter };
            _ListView.ItemClick += (sender, e) => OnListItemClick(_ListView, e.View, e.Position, e.Id);
            return _ListView;
        }

        /// <summary>
        /// Called when a row is clicked.
        /// </summary>
        public virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }
    }
}
