// Stand-in for the Google Maps Android API: com.google.android.gms.maps.MapFragment as Xamarin
// binds it (Android.Gms.Maps.MapFragment), written from the app's calls.
namespace Android.Gms.Maps
{
    /// <summary>
    /// A fragment that holds one map. It shows no view of its own in the stand-in; the host's
    /// screen lists the map through Map.
    /// </summary>
    public class MapFragment : Android.App.Fragment
    {
        private readonly GoogleMap _Map = new GoogleMap();

        /// <summary>
        /// Creates the fragment with its map.
        /// </summary>
        public MapFragment()
        {
        }

        /// <summary>
        /// The fragment's map. Stand-in member for the host's screen (the old getMap()).
        /// </summary>
        public GoogleMap Map => _Map;

        /// <summary>
        /// Creates the fragment with its map.
        /// </summary>
        public static MapFragment NewInstance()
        {
            return new MapFragment();
        }

        /// <summary>
        /// Hands the map to the callback's OnMapReady, posted to the UI thread
        /// (Application.SynchronizationContext), or at once when there is none.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            System.Threading.SynchronizationContext uiThread = Android.App.Application.SynchronizationContext;
            if (uiThread == null)
            {
                callback.OnMapReady(_Map);
            }
            else
            {
                uiThread.Post(state => callback.OnMapReady(_Map), null);
            }
        }
    }
}
