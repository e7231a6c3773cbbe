// Stand-in for the Android platform: Android.Locations.LocationManager of Mono.Android.
namespace Android.Locations
{
    /// <summary>
    /// The location service; location is always on.
    /// </summary>
    public class LocationManager : Java.Lang.Object
    {
        internal static readonly LocationManager Instance = new LocationManager();

        private LocationManager()
        {
        }
    }
}
