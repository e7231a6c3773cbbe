// Stand-in for the Google Maps Android API: com.google.android.gms.maps.LocationSource
// .OnLocationChangedListener as Xamarin binds it
// (Android.Gms.Maps.ILocationSourceOnLocationChangedListener), written from the app's calls.
namespace Android.Gms.Maps
{
    /// <summary>
    /// Receives the positions of a location source.
    /// </summary>
    public interface ILocationSourceOnLocationChangedListener
    {
        /// <summary>
        /// Takes a new position; called on the UI thread.
        /// </summary>
        void OnLocationChanged(Android.Locations.Location location);
    }
}
