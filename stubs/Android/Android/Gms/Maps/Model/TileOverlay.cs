// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.TileOverlay as
// Xamarin binds it (Android.Gms.Maps.Model.TileOverlay), written from the app's calls.
using System;
using System.Threading.Tasks;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A layer of tiles on a map. While visible it asks its provider, off the UI thread, for the
    /// tile under the camera's target whenever the map asks (on adding and on camera moves), and
    /// keeps the answer to the newest request.
    /// </summary>
    public sealed class TileOverlay : Java.Lang.Object
    {
        private readonly object _Lock = new object();
        private readonly GoogleMap _Map;
        private readonly ITileProvider _Provider;
        private bool _Visible = true;
        private int _Request;
        private string _Asked;
        private bool _Answered;
        private Tile _LastTile;
        private string _State = "no tile asked for yet";

        internal TileOverlay(GoogleMap map, TileOverlayOptions options)
        {
            _Map = map;
            _Provider = options.Provider;
        }

        /// <summary>
        /// Whether the overlay is shown; showing it again asks for the tile under the camera.
        /// </summary>
        public bool Visible
        {
            get
            {
                lock (_Lock)
                {
                    return _Visible;
                }
            }
            set
            {
                bool shown;
                lock (_Lock)
                {
                    shown = value && !_Visible;
                    _Visible = value;
                }
                if (shown)
                {
                    _Map.RequestTile(this);
                }
            }
        }

        /// <summary>
        /// The provider's answer to the newest request: a tile, TileProvider.NoTile, or null while
        /// none has come or when the provider gave none. Stand-in member for the host's screen.
        /// </summary>
        public Tile LastTile
        {
            get
            {
                lock (_Lock)
                {
                    return _LastTile;
                }
            }
        }

        /// <summary>
        /// Takes the overlay off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// Asks the provider for the tile at x, y and zoom unless that tile was already asked for
        /// and answered. The answer of an older request that comes late is dropped.
        /// </summary>
        internal void RequestTile(int x, int y, int zoom)
        {
            string asked = zoom + "/" + x + "/" + y;
            int request;
            lock (_Lock)
            {
                if (asked == _Asked && (!_Answered || _LastTile != null))
                {
                    return;
                }
                _Asked = asked;
                _Answered = false;
                request = ++_Request;
                _State = "tile " + asked + " asked for";
            }
            Task.Run(() =>
            {
                Tile tile = null;
                string state;
                try
                {
                    tile = _Provider.GetTile(x, y, zoom);
                    state = tile == null ? "provider gave none" : tile.ToString();
                }
                catch (Exception e)
                {
                    state = "provider failed: " + e.Message;
                }
                lock (_Lock)
                {
                    if (request == _Request)
                    {
                        _Answered = true;
                        _LastTile = tile;
                        _State = "tile " + asked + ": " + state;
                    }
                }
            });
        }

        /// <summary>
        /// One line: provider type, visibility and the newest tile request (zoom/x/y) with its
        /// answer.
        /// </summary>
        public override string ToString()
        {
            lock (_Lock)
            {
                return "TileOverlay " + (_Provider?.GetType().Name ?? "without provider") + ", "
                    + (_Visible ? "visible" : "hidden") + ", " + _State;
            }
        }
    }
}
