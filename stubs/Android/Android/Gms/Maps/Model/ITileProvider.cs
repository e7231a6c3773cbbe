// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.TileProvider as
// Xamarin binds it (Android.Gms.Maps.Model.ITileProvider), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// Gives a tile overlay its tiles. The map calls it off the UI thread.
    /// </summary>
    public interface ITileProvider
    {
        /// <summary>
        /// The tile at Web-Mercator tile coordinates x, y (from the north-west corner) and zoom;
        /// TileProvider.NoTile when there is none there, null when it cannot be had now.
        /// </summary>
        Tile GetTile(int x, int y, int zoom);
    }
}
