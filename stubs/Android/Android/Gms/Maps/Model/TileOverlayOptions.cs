// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.TileOverlayOptions
// as Xamarin binds it (Android.Gms.Maps.Model.TileOverlayOptions), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a tile overlay will be; GoogleMap.AddTileOverlay makes the overlay from it.
    /// </summary>
    public sealed class TileOverlayOptions : Java.Lang.Object
    {
        internal ITileProvider Provider;

        /// <summary>
        /// Creates options with no provider.
        /// </summary>
        public TileOverlayOptions()
        {
        }

        /// <summary>
        /// Sets the provider the overlay asks for its tiles.
        /// </summary>
        public TileOverlayOptions InvokeTileProvider(ITileProvider tileProvider)
        {
            Provider = tileProvider;
            return this;
        }
    }
}
