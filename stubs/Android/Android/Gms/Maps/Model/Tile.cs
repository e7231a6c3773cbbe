// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.Tile as Xamarin
// binds it (Android.Gms.Maps.Model.Tile), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// One map tile: its size in pixels and its encoded image (PNG or JPEG bytes).
    /// </summary>
    public sealed class Tile : Java.Lang.Object
    {
        /// <summary>
        /// Creates the tile.
        /// </summary>
        public Tile(int width, int height, byte[] data)
        {
            Width = width;
            Height = height;
            Data = data;
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// The encoded image.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// "no tile" for TileProvider.NoTile, else size and byte count.
        /// </summary>
        public override string ToString()
        {
            if (ReferenceEquals(this, TileProvider.NoTile))
            {
                return "no tile";
            }
            return Width + "x" + Height + ", " + (Data?.Length ?? 0) + " bytes";
        }
    }
}
