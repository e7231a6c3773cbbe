// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.GroundOverlay as
// Xamarin binds it (Android.Gms.Maps.Model.GroundOverlay), written from the app's calls.

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// An image laid on a map over an area, with the values of the options it was added with.
    /// </summary>
    public sealed class GroundOverlay : Java.Lang.Object
    {
        private readonly GoogleMap _Map;
        private readonly BitmapDescriptor _Image;

        internal GroundOverlay(GoogleMap map, GroundOverlayOptions options)
        {
            _Map = map;
            _Image = options.ImageValue;
            Bounds = options.Bounds;
            Visible = true;
        }

        /// <summary>
        /// The area the image covers.
        /// </summary>
        public LatLngBounds Bounds { get; }

        /// <summary>
        /// Whether the overlay is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Takes the overlay off the map.
        /// </summary>
        public void Remove()
        {
            _Map.RemoveShape(this);
        }

        /// <summary>
        /// One line: image, area and visibility.
        /// </summary>
        public override string ToString()
        {
            return "GroundOverlay " + _Image + " over " + Bounds + ", " + (Visible ? "visible" : "hidden");
        }
    }
}
