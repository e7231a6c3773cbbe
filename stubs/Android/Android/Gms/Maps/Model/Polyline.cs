// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.Polyline as Xamarin
// binds it (Android.Gms.Maps.Model.Polyline), written from the app's calls.
using System.Collections.Generic;
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A polyline on a map, with a copy of the vertices and the values of its options.
    /// </summary>
    public sealed class Polyline : Java.Lang.Object
    {
        private readonly GoogleMap _Map;
        private readonly int _Color;
        private readonly float _Width;
        private readonly float _ZIndex;

        internal Polyline(GoogleMap map, PolylineOptions options)
        {
            _Map = map;
            Points = new List<LatLng>(options.PointList);
            _Color = options.ColorValue;
            _Width = options.WidthValue;
            _ZIndex = options.ZIndexValue;
            Visible = options.IsVisible;
        }

        /// <summary>
        /// The vertices.
        /// </summary>
        public IList<LatLng> Points { get; }

        /// <summary>
        /// Whether the polyline is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Takes the polyline off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// One line: vertex count, colour, width, z-index and visibility.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Polyline {0} points, color #{1:X8}, width {2}, z {3}, {4}",
                Points.Count, _Color, _Width, _ZIndex, Visible ? "visible" : "hidden");
        }
    }
}
