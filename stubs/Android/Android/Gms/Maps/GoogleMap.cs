// Stand-in for the Google Maps Android API: com.google.android.gms.maps.GoogleMap as Xamarin
// binds it (Android.Gms.Maps.GoogleMap), written from the app's calls.
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    /// <summary>
    /// The map. It keeps what is added to it and its camera, so the host's screen can list them,
    /// and has its tile overlays ask their providers for the tile under the camera's target.
    /// </summary>
    public class GoogleMap : Java.Lang.Object, ILocationSourceOnLocationChangedListener
    {
        /// <summary>
        /// Satellite images with roads and labels.
        /// </summary>
        public const int MapTypeHybrid = 4;

        private const float MinZoom = 2;
        private const float MaxZoom = 21;

        private readonly object _Lock = new object();
        private readonly List<Marker> _Markers = new List<Marker>();
        private readonly List<Polyline> _Polylines = new List<Polyline>();
        private readonly List<Polygon> _Polygons = new List<Polygon>();
        private readonly List<Circle> _Circles = new List<Circle>();
        private readonly List<GroundOverlay> _GroundOverlays = new List<GroundOverlay>();
        private readonly List<TileOverlay> _TileOverlays = new List<TileOverlay>();
        private CameraPosition _Camera = new CameraPosition(new LatLng(0, 0), MinZoom, 0, 0);
        private ILocationSource _LocationSource;
        private bool _MyLocationEnabled;

        /// <summary>
        /// Creates an empty normal map looking at 0, 0 from zoom 2. MapFragment makes one.
        /// </summary>
        public GoogleMap()
        {
            UiSettings = new UiSettings();
            MapType = 1;
        }

        /// <summary>
        /// The on-screen controls.
        /// </summary>
        public UiSettings UiSettings { get; }

        /// <summary>
        /// The kind of map, such as MapTypeHybrid; 1 (normal) at first.
        /// </summary>
        public int MapType { get; set; }

        /// <summary>
        /// Whether the my-location layer is on. Turning it on activates the location source,
        /// turning it off deactivates it.
        /// </summary>
        public bool MyLocationEnabled
        {
            get
            {
                return _MyLocationEnabled;
            }
            set
            {
                if (value == _MyLocationEnabled)
                {
                    return;
                }
                _MyLocationEnabled = value;
                if (value)
                {
                    _LocationSource?.Activate(this);
                }
                else
                {
                    _LocationSource?.Deactivate();
                }
            }
        }

        /// <summary>
        /// The last position the location source gave, or null.
        /// </summary>
        public Android.Locations.Location MyLocation { get; private set; }

        /// <summary>
        /// A copy of the camera's position.
        /// </summary>
        public CameraPosition CameraPosition
        {
            get
            {
                lock (_Lock)
                {
                    return new CameraPosition(_Camera.Target, _Camera.Zoom, _Camera.Tilt, _Camera.Bearing);
                }
            }
        }

        /// <summary>
        /// The markers on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<Marker> Markers => Snapshot(_Markers);

        /// <summary>
        /// The polylines on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<Polyline> Polylines => Snapshot(_Polylines);

        /// <summary>
        /// The polygons on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<Polygon> Polygons => Snapshot(_Polygons);

        /// <summary>
        /// The circles on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<Circle> Circles => Snapshot(_Circles);

        /// <summary>
        /// The ground overlays on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<GroundOverlay> GroundOverlays => Snapshot(_GroundOverlays);

        /// <summary>
        /// The tile overlays on the map, oldest first. Stand-in member for the host's screen.
        /// </summary>
        public IReadOnlyList<TileOverlay> TileOverlays => Snapshot(_TileOverlays);

        /// <summary>
        /// Sets where the my-location layer gets its positions; while the layer is on, the old
        /// source is deactivated and the new one activated.
        /// </summary>
        public void SetLocationSource(ILocationSource source)
        {
            if (_MyLocationEnabled)
            {
                _LocationSource?.Deactivate();
            }
            _LocationSource = source;
            if (_MyLocationEnabled)
            {
                _LocationSource?.Activate(this);
            }
        }

        /// <summary>
        /// Adds a marker made from the options.
        /// </summary>
        public Marker AddMarker(MarkerOptions options)
        {
            return Add(_Markers, new Marker(this, options));
        }

        /// <summary>
        /// Adds a polyline made from the options; it keeps a copy of their vertices.
        /// </summary>
        public Polyline AddPolyline(PolylineOptions options)
        {
            return Add(_Polylines, new Polyline(this, options));
        }

        /// <summary>
        /// Adds a polygon made from the options; it keeps a copy of their outline.
        /// </summary>
        public Polygon AddPolygon(PolygonOptions options)
        {
            return Add(_Polygons, new Polygon(this, options));
        }

        /// <summary>
        /// Adds a circle made from the options.
        /// </summary>
        public Circle AddCircle(CircleOptions options)
        {
            return Add(_Circles, new Circle(this, options));
        }

        /// <summary>
        /// Adds a ground overlay made from the options.
        /// </summary>
        public GroundOverlay AddGroundOverlay(GroundOverlayOptions options)
        {
            return Add(_GroundOverlays, new GroundOverlay(this, options));
        }

        /// <summary>
        /// Adds a tile overlay made from the options; it asks for the tile under the camera.
        /// </summary>
        public TileOverlay AddTileOverlay(TileOverlayOptions options)
        {
            TileOverlay overlay = Add(_TileOverlays, new TileOverlay(this, options));
            RequestTile(overlay);
            return overlay;
        }

        /// <summary>
        /// Moves the camera at once, zoom kept within 2 to 21; each visible tile overlay then asks
        /// for the tile under the new target.
        /// </summary>
        public void MoveCamera(CameraUpdate update)
        {
            lock (_Lock)
            {
                CameraPosition moved = update.ApplyTo(_Camera);
                float zoom = float.IsNaN(moved.Zoom) ? _Camera.Zoom : Math.Max(MinZoom, Math.Min(MaxZoom, moved.Zoom));
                _Camera = new CameraPosition(moved.Target, zoom, moved.Tilt, moved.Bearing);
            }
            foreach (TileOverlay overlay in TileOverlays)
            {
                RequestTile(overlay);
            }
        }

        /// <summary>
        /// Keeps the position the location source gives.
        /// </summary>
        void ILocationSourceOnLocationChangedListener.OnLocationChanged(Android.Locations.Location location)
        {
            MyLocation = location;
        }

        /// <summary>
        /// Has a visible tile overlay ask for the Web-Mercator tile (x, y from the north-west
        /// corner, at the whole camera zoom) under the camera's target.
        /// </summary>
        internal void RequestTile(TileOverlay overlay)
        {
            if (!overlay.Visible)
            {
                return;
            }
            CameraPosition camera = CameraPosition;
            int zoom = (int)Math.Floor(camera.Zoom);
            int count = 1 << zoom;
            int x = (int)Math.Floor(CameraUpdateFactory.WorldX(camera.Target.Longitude) * count);
            int y = (int)Math.Floor(CameraUpdateFactory.WorldY(camera.Target.Latitude) * count);
            overlay.RequestTile(Math.Max(0, Math.Min(count - 1, x)), Math.Max(0, Math.Min(count - 1, y)), zoom);
        }

        /// <summary>
        /// Takes a marker, shape or overlay off the map.
        /// </summary>
        internal void RemoveShape(Java.Lang.Object shape)
        {
            lock (_Lock)
            {
                switch (shape)
                {
                    case Marker marker:
                        _Markers.Remove(marker);
                        break;
                    case Polyline polyline:
                        _Polylines.Remove(polyline);
                        break;
                    case Polygon polygon:
                        _Polygons.Remove(polygon);
                        break;
                    case Circle circle:
                        _Circles.Remove(circle);
                        break;
                    case GroundOverlay groundOverlay:
                        _GroundOverlays.Remove(groundOverlay);
                        break;
                    case TileOverlay tileOverlay:
                        _TileOverlays.Remove(tileOverlay);
                        break;
                }
            }
        }

        private T Add<T>(List<T> list, T item)
        {
            lock (_Lock)
            {
                list.Add(item);
            }
            return item;
        }

        private IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (_Lock)
            {
                return list.ToArray();
            }
        }
    }
}
