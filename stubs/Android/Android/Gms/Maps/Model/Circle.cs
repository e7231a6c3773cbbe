// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.Circle as Xamarin
// binds it (Android.Gms.Maps.Model.Circle), written from the app's calls.
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A circle on a map, with the values of the options it was added with.
    /// </summary>
    public sealed class Circle : Java.Lang.Object
    {
        private readonly GoogleMap _Map;
        private readonly double _Radius;
        private readonly int _FillColor;
        private readonly int _StrokeColor;
        private readonly float _StrokeWidth;

        internal Circle(GoogleMap map, CircleOptions options)
        {
            _Map = map;
            Center = options.Center;
            _Radius = options.RadiusValue;
            _FillColor = options.FillColorValue;
            _StrokeColor = options.StrokeColorValue;
            _StrokeWidth = options.StrokeWidthValue;
            Visible = options.IsVisible;
        }

        /// <summary>
        /// The centre.
        /// </summary>
        public LatLng Center { get; }

        /// <summary>
        /// Whether the circle is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Takes the circle off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// One line: centre, radius, colours, outline width and visibility.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Circle at {0}, radius {1} m, fill #{2:X8}, stroke #{3:X8} width {4}, {5}",
                Center, _Radius, _FillColor, _StrokeColor, _StrokeWidth, Visible ? "visible" : "hidden");
        }
    }
}
