// Stand-in for the Google Maps Android API: com.google.android.gms.maps.LocationSource as Xamarin
// binds it (Android.Gms.Maps.ILocationSource), written from the app's calls.
namespace Android.Gms.Maps
{
    /// <summary>
    /// Supplies the positions of the map's my-location layer.
    /// </summary>
    public interface ILocationSource
    {
        /// <summary>
        /// Starts sending positions to the listener.
        /// </summary>
        void Activate(ILocationSourceOnLocationChangedListener listener);

        /// <summary>
        /// Stops sending positions.
        /// </summary>
        void Deactivate();
    }
}
