// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.LatLng as
// Xamarin binds it (Android.Gms.Maps.Model.LatLng), written from the app's calls.
using System;
using System.Globalization;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A position in degrees. Latitude is clamped to [-90, 90] and longitude wrapped into
    /// [-180, 180), as the Maps API does.
    /// </summary>
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Creates the position.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90.0, Math.Min(90.0, latitude));
            Longitude = -180.0 <= longitude && longitude < 180.0
                ? longitude
                : ((longitude - 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }

        /// <summary>
        /// Latitude in degrees.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Longitude in degrees.
        /// </summary>
        public double Longitude { get; }

        /// <summary>
        /// "lat/lng: (latitude,longitude)", as the Maps API writes it.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", Latitude, Longitude);
        }
    }
}
