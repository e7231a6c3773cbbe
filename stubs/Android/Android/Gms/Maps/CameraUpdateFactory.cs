// Stand-in for the Google Maps Android API: com.google.android.gms.maps.CameraUpdateFactory as
// Xamarin binds it (Android.Gms.Maps.CameraUpdateFactory), written from the app's calls.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    /// <summary>
    /// Makes camera moves.
    /// </summary>
    public static class CameraUpdateFactory
    {
        /// <summary>
        /// Size in pixels of the map view that NewLatLngBounds fits into: the landscape phone
        /// screen the host shows by default.
        /// </summary>
        private const int ViewWidth = 1280;
        private const int ViewHeight = 720;

        /// <summary>
        /// Centres the camera on the position, keeping zoom, tilt and bearing.
        /// </summary>
        public static CameraUpdate NewLatLng(LatLng latLng)
        {
            return new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        }

        /// <summary>
        /// Centres the camera on the position at the zoom, keeping tilt and bearing.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        }

        /// <summary>
        /// Sets the zoom, keeping the rest.
        /// </summary>
        public static CameraUpdate ZoomTo(float zoom)
        {
            return new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
        }

        /// <summary>
        /// Moves the camera to the position as it is now; later changes to it do not count.
        /// </summary>
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
        {
            CameraPosition target = new CameraPosition(cameraPosition.Target, cameraPosition.Zoom, cameraPosition.Tilt, cameraPosition.Bearing);
            return new CameraUpdate(c => target);
        }

        /// <summary>
        /// Centres the bounds in the map view with the greatest zoom that shows them whole inside
        /// the padding (pixels); tilt and bearing become 0, as the Maps API does.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            double west = WorldX(bounds.Southwest.Longitude);
            double east = WorldX(bounds.Northeast.Longitude);
            double north = WorldY(bounds.Northeast.Latitude);
            double south = WorldY(bounds.Southwest.Latitude);
            double width = east >= west ? east - west : east + 1 - west;
            double height = south - north;
            double fitX = Math.Max(1, ViewWidth - 2 * padding) / (256 * width);
            double fitY = Math.Max(1, ViewHeight - 2 * padding) / (256 * height);
            float zoom = (float)Math.Log2(Math.Min(fitX, fitY));
            double centreX = (west + width / 2) % 1.0;
            double centreY = (north + south) / 2;
            LatLng centre = new LatLng(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * centreY))) * 180 / Math.PI, centreX * 360 - 180);
            return new CameraUpdate(c => new CameraPosition(centre, zoom, 0, 0));
        }

        /// <summary>
        /// Web-Mercator x of a longitude, 0 at 180 W to 1 at 180 E.
        /// </summary>
        internal static double WorldX(double longitude)
        {
            return longitude / 360 + 0.5;
        }

        /// <summary>
        /// Web-Mercator y of a latitude, 0 at the north edge (85.05 N) to 1 at the south edge.
        /// </summary>
        internal static double WorldY(double latitude)
        {
            double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, latitude)) * Math.PI / 180);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }
    }
}
