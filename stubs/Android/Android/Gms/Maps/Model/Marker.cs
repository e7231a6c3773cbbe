// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.Marker as Xamarin
// binds it (Android.Gms.Maps.Model.Marker), written from the app's calls.
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A marker on a map, with the values of the options it was added with.
    /// </summary>
    public sealed class Marker : Java.Lang.Object
    {
        private readonly GoogleMap _Map;
        private readonly string _Title;
        private readonly string _Snippet;
        private readonly LatLng _Position;
        private readonly float _Rotation;
        private readonly BitmapDescriptor _Icon;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            _Map = map;
            _Title = options.TitleValue;
            _Snippet = options.SnippetValue;
            _Position = options.PositionValue;
            _Rotation = options.RotationValue;
            _Icon = options.IconValue;
        }

        /// <summary>
        /// Takes the marker off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// One line: title, snippet, position, rotation and image.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Marker \"{0}\" \"{1}\" at {2}, rotation {3}, icon {4}",
                _Title, _Snippet, _Position, _Rotation, _Icon?.ToString() ?? "default");
        }
    }
}
