// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.CameraPosition as
// Xamarin binds it (Android.Gms.Maps.Model.CameraPosition), written from the app's calls.
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// Where the map's camera looks: target, zoom, tilt and bearing. GoogleMap hands out a copy,
    /// so changing one does not move the camera.
    /// </summary>
    public sealed class CameraPosition : Java.Lang.Object
    {
        /// <summary>
        /// Creates the position.
        /// </summary>
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        /// <summary>
        /// The position at the centre of the map.
        /// </summary>
        public LatLng Target { get; }

        /// <summary>
        /// The zoom level.
        /// </summary>
        public float Zoom { get; }

        /// <summary>
        /// The tilt in degrees from the nadir.
        /// </summary>
        public float Tilt { get; }

        /// <summary>
        /// The direction the camera faces, in degrees clockwise from north.
        /// </summary>
        public float Bearing { get; }

        /// <summary>
        /// Target, zoom, tilt and bearing.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "CameraPosition{{target={0}, zoom={1}, tilt={2}, bearing={3}}}",
                Target, Zoom, Tilt, Bearing);
        }
    }
}
