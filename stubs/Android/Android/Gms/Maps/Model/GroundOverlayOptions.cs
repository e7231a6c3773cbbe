// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.GroundOverlayOptions
// as Xamarin binds it (Android.Gms.Maps.Model.GroundOverlayOptions), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a ground overlay will be; GoogleMap.AddGroundOverlay makes the overlay from it.
    /// </summary>
    public sealed class GroundOverlayOptions : Java.Lang.Object
    {
        internal BitmapDescriptor ImageValue;

        /// <summary>
        /// Creates options with no image and no position.
        /// </summary>
        public GroundOverlayOptions()
        {
        }

        /// <summary>
        /// The area the image covers, or null when none was set.
        /// </summary>
        public LatLngBounds Bounds { get; private set; }

        /// <summary>
        /// Sets the image.
        /// </summary>
        public GroundOverlayOptions InvokeImage(BitmapDescriptor image)
        {
            ImageValue = image;
            return this;
        }

        /// <summary>
        /// Sets the area the image covers.
        /// </summary>
        public GroundOverlayOptions PositionFromBounds(LatLngBounds bounds)
        {
            Bounds = bounds;
            return this;
        }
    }
}
