// Stand-in for the Android platform: AndroidX.Core.Location.LocationManagerCompat of AndroidX Core.
using Android.Locations;

namespace AndroidX.Core.Location
{
    /// <summary>
    /// Location service helpers that work on every API level.
    /// </summary>
    public static class LocationManagerCompat
    {
        /// <summary>
        /// True: the stand-in's location is always on.
        /// </summary>
        public static bool IsLocationEnabled(LocationManager locationManager)
        {
            return true;
        }
    }
}
