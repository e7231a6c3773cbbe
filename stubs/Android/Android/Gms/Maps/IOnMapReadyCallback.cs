// Stand-in for the Google Maps Android API: com.google.android.gms.maps.OnMapReadyCallback as
// Xamarin binds it (Android.Gms.Maps.IOnMapReadyCallback), written from the app's calls.
namespace Android.Gms.Maps
{
    /// <summary>
    /// Told when a map is ready to use.
    /// </summary>
    public interface IOnMapReadyCallback
    {
        /// <summary>
        /// Called on the UI thread with the ready map.
        /// </summary>
        void OnMapReady(GoogleMap googleMap);
    }
}
