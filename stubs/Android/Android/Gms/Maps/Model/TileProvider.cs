// Stand-in for the Google Maps Android API: the constants of
// com.google.android.gms.maps.model.TileProvider as Xamarin binds them
// (Android.Gms.Maps.Model.TileProvider), written from the providers' needs.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// Constants of tile providers.
    /// </summary>
    public static class TileProvider
    {
        /// <summary>
        /// The answer of a provider that has no tile at the asked place.
        /// </summary>
        public static Tile NoTile { get; } = new Tile(-1, -1, null);
    }
}
