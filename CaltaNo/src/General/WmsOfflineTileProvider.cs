/*
 * Adds a disk cache to the WMS tile provider so layers can be shown offline. Each layer gets a
 * folder under the cache directory, named from the layer name with special characters replaced by
 * '_'. That folder holds the layer's tile PNGs and a saved capabilities document. A tile request
 * returns a local file URL when the tile is on disk; otherwise it returns the server URL and
 * downloads the tile in the background for later requests. Layer names are listed from the folders
 * on disk, not from the server.
 */
using System.Net.Http;

namespace CaltaNo.General
{
    class WmsOfflineTileProvider : WmsTileProvider
    {
        static readonly string CapabilityFileName = "Capability";

        string _TileCacheDirectory;
        string _LayerTilesDirectory;

        /// <summary>
        /// Creates the layer folder up front, so later writes of tiles and capabilities can assume
        /// it exists.
        /// </summary>
        public WmsOfflineTileProvider(string tileCacheDirectory, Android.Net.Uri wmsUri, string layerName, int width, int height)
            : base(wmsUri, layerName, width, height)
        {
            _TileCacheDirectory = tileCacheDirectory;
            _LayerTilesDirectory = Path.Combine(_TileCacheDirectory, Utility.ReplaceSpecialChars(layerName, '_'));
            if (!Directory.Exists(_LayerTilesDirectory))
            {
                Directory.CreateDirectory(_LayerTilesDirectory);
            }
        }

        public override Java.Net.URL GetTileUrl(int x, int y, int zoom)
        {
            var cachedTileURL = GetCacheTile(x, y, zoom);
            if (cachedTileURL != null)
            {
                return cachedTileURL;
            }
            var tileServerURL = base.GetTileUrl(x, y, zoom);
            if (tileServerURL != null)
            {
                // Not awaited. This request is served from the server URL, and the saved file only
                // helps later requests for the same tile.
                Task.Run(() => CacheTile(x, y, zoom, tileServerURL));
            }
            return tileServerURL;
        }

        /// <summary>
        /// Works from the cache alone. Each folder with a saved capabilities file adds at most one
        /// name: the first layer in that file whose sanitized name equals the folder name.
        /// </summary>
        public override async Task<IList<string>> GetLayerNames()
        {
            List<string> cacheLayerNames = new List<string>();
            string[] layerTileDirectories = Directory.GetDirectories(_TileCacheDirectory);

            foreach (var layerTileDirectory in layerTileDirectories)
            {
                string capabilityFilePath = Path.Combine(layerTileDirectory, CapabilityFileName);
                if (File.Exists(capabilityFilePath))
                {
                    var capabilityXML = await File.ReadAllTextAsync(capabilityFilePath);
                    var layerNames = await GetLayerNamesFromCapability(capabilityXML);
                    var dirInfo = new DirectoryInfo(layerTileDirectory);
                    string layerDirectoryName = dirInfo.Name;
                    foreach (var layerName in layerNames)
                    {
                        var fileName = Utility.ReplaceSpecialChars(layerName, '_');
                        //Checking performed with file name, as layer name may contain invalid chars for file system
                        if (layerDirectoryName.Equals(fileName))
                        {
                            cacheLayerNames.Add(layerName);
                            break;
                        }
                    }
                }
            }
            return cacheLayerNames;
        }

        /// <summary>
        /// Scoped to this layer's folder. The first call downloads and saves the document, and
        /// later calls read the saved copy, even with no network.
        /// </summary>
        protected override async Task<string> GetCapabilities()
        {
            string capabilityXML = string.Empty;
            string capabilityFilePath = Path.Combine(_LayerTilesDirectory, CapabilityFileName);
            
            if (File.Exists(capabilityFilePath))
            {
                capabilityXML = await File.ReadAllTextAsync(capabilityFilePath);   
            }    
            else
            {
                capabilityXML = await base.GetCapabilities();
                await File.WriteAllTextAsync(capabilityFilePath, capabilityXML);                
            }
            return capabilityXML;
        }

        Java.Net.URL GetCacheTile(int x, int y, int zoom)
        {
            var tileName = GenerateTileFileName(x, y, zoom);
            if (File.Exists(tileName))
            {
                // Converted through Java.IO.File so the map gets a file URL it can load directly.
                return (new Java.IO.File(tileName)).ToURI().ToURL();
            }
            return null;
        }

        /// <summary>
        /// Downloads the tile bytes. An empty response writes nothing, so that tile is fetched
        /// again on the next request.
        /// </summary>
        async Task CacheTile(int x, int y, int zoom, Java.Net.URL url)
        {
            var tileFileName = GenerateTileFileName(x, y, zoom);
            using var httpClient = new HttpClient();
            var data = await httpClient.GetByteArrayAsync(url.ToString());
            if (data != null && data.Length > 0)
            {
                // Written aside and then moved in, so a tile asked for meanwhile is never a part.
                await File.WriteAllBytesAsync(tileFileName + ".part", data);
                File.Move(tileFileName + ".part", tileFileName, true);
            }
        }

        /// <summary>
        /// For example, x 3, y 5 and zoom 4 give Tile_3-5-4.png in the layer folder. Together, x, y
        /// and zoom keep names unique within a layer.
        /// </summary>
        string GenerateTileFileName(int x, int y, int zoom)
        {
            var tileName = $"Tile_{x}-{y}-{zoom}.png";
            return Path.Combine(_LayerTilesDirectory, tileName);
        }
    }   
}
