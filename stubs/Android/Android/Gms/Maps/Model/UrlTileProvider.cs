// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.UrlTileProvider as
// Xamarin binds it (Android.Gms.Maps.Model.UrlTileProvider), written from the app's subclass
// (WmsTileProvider).
using System;
using System.IO;
using System.Net.Http;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A tile provider that reads each tile from the URL its subclass names: http(s) or file.
    /// </summary>
    public abstract class UrlTileProvider : Java.Lang.Object, ITileProvider
    {
        private static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly int _Width;
        private readonly int _Height;

        /// <summary>
        /// Creates the provider for tiles of the given size in pixels.
        /// </summary>
        public UrlTileProvider(int width, int height)
        {
            _Width = width;
            _Height = height;
        }

        /// <summary>
        /// The URL of the tile at x, y and zoom, or null when there is no tile there.
        /// </summary>
        public abstract Java.Net.URL GetTileUrl(int x, int y, int zoom);

        /// <summary>
        /// Reads the tile from GetTileUrl's URL. Gives TileProvider.NoTile for a null URL and
        /// null when the URL cannot be read, as the Maps API does.
        /// </summary>
        public Tile GetTile(int x, int y, int zoom)
        {
            Java.Net.URL url = GetTileUrl(x, y, zoom);
            if (url == null)
            {
                return TileProvider.NoTile;
            }
            try
            {
                return new Tile(_Width, _Height, Read(url.ToString()));
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is OperationCanceledException
                || e is UriFormatException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// The bytes at a file: URL (file:/path or file:///path) or an http(s) URL.
        /// </summary>
        private static byte[] Read(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file:".Length);
                if (path.StartsWith("//", StringComparison.Ordinal))
                {
                    path = path.Substring(2);
                }
                return File.ReadAllBytes(Uri.UnescapeDataString(path));
            }
            return _Client.GetByteArrayAsync(url).GetAwaiter().GetResult();
        }
    }
}
