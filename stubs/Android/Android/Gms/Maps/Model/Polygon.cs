// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.Polygon as Xamarin
// binds it (Android.Gms.Maps.Model.Polygon), written from the app's calls.
using System.Collections.Generic;
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A polygon on a map, with a copy of the outline and the values of its options.
    /// </summary>
    public sealed class Polygon : Java.Lang.Object
    {
        private readonly GoogleMap _Map;
        private readonly int _FillColor;
        private readonly int _StrokeColor;
        private readonly float _StrokeWidth;
        private readonly float _ZIndex;

        internal Polygon(GoogleMap map, PolygonOptions options)
        {
            _Map = map;
            Points = new List<LatLng>(options.Points);
            _FillColor = options.FillColorValue;
            _StrokeColor = options.StrokeColorValue;
            _StrokeWidth = options.StrokeWidthValue;
            _ZIndex = options.ZIndexValue;
            Visible = true;
        }

        /// <summary>
        /// The outline's vertices.
        /// </summary>
        public IList<LatLng> Points { get; }

        /// <summary>
        /// Whether the polygon is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Takes the polygon off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// One line: vertex count, colours, outline width, z-index and visibility.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Polygon {0} points, fill #{1:X8}, stroke #{2:X8} width {3}, z {4}, {5}",
                Points.Count, _FillColor, _StrokeColor, _StrokeWidth, _ZIndex, Visible ? "visible" : "hidden");
        }
    }
}
