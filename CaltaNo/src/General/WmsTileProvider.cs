/*
 * Supplies Google Maps tiles from a WMS server. For each tile x, y and zoom it builds a GetMap URL
 * whose bbox is that tile's square in Web Mercator (EPSG:3857) metres. It also reads the server's
 * GetCapabilities document to list layer names and find a layer's geographic bounds.
 * GetCapabilities is virtual so a subclass can change where the document comes from. The static
 * parsers strip XML namespaces first so plain XPath element names match. Width and Height are the
 * pixel size requested from the server and passed to the base provider.
 */
using Android.OS;
using Android.Util;
using Java.Net;
using System.Globalization;
using System.Net.Http;
using System.Xml;
using System.Xml.Linq;

namespace CaltaNo.General
{
    class WmsTileProvider : Android.Gms.Maps.Model.UrlTileProvider
    {
        /// <summary>
        /// Selects the projection parameter name in GetTileUrl and which bounding-box element
        /// GetLayerBoundsFromCapability reads.
        /// </summary>
        static readonly string WmsVersion = "1.3.0";

        /// <summary>
        /// Top-left corner of the Web Mercator square in metres, indexed through OriginX and
        /// OriginY.
        /// </summary>
        static readonly double[] TileOrigin = new double[]{-20037508.34789244, 20037508.34789244};
        static readonly int OriginX = 0;
        static readonly int OriginY = 1;
        static readonly double MapSize = 40075016.68578488; //20037508.34789244 * 2

        public Android.Net.Uri WmsUri { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string LayerName { get; private set; }

        public WmsTileProvider(Android.Net.Uri wmsUri, string layerName, int width, int height)
            :base(width, height)
        {
            WmsUri = wmsUri;
            Width = width;
            Height = height;
            LayerName = layerName;
        }

        /// <summary>
        /// Returns null when no server address is set; otherwise computes the tile's bounds and
        /// builds the GetMap request from them.
        /// </summary>
        public override URL GetTileUrl(int x, int y, int zoom)
        {
            URL url = null;
            if (WmsUri == null)
            {
                return url;
            }

            Android.Gms.Maps.Utils.Geometry.Bounds bounds = GetBounds(x, y, zoom);
            var crs = WmsVersion == "1.1.1" ? "&srs=EPSG:3857" : "&crs=EPSG:3857";
            // The bbox is formatted with the invariant culture so decimals use '.' whatever the
            // device locale. The layer name is inserted as given.
            var urlString = $"{WmsUri}?" +
               $"service=WMS" +
               $"&version={WmsVersion}&request=GetMap" +
               $"&layers={LayerName}&bbox=" + FormattableString.Invariant($"{bounds.MinX},{bounds.MinY},{bounds.MaxX},{bounds.MaxY}") + $"&width={Width}&height={Height}" + crs +
               $"&format=image/png&transparent=true&tiled=true";

            try
            {
                url = new URL(urlString);
            }
            catch (MalformedURLException e)
            {
                throw e;
            }
            return url;
        }

        /// <summary>
        /// Null when the capabilities document is null or empty, or when no Layer matches
        /// LayerName.
        /// </summary>
        public virtual async Task<Android.Gms.Maps.Model.LatLngBounds> GetLayerBounds()
        {
            var capabilityXml = await GetCapabilities();

            if (string.IsNullOrEmpty(capabilityXml) == false)
            {
                return await GetLayerBoundsFromCapability(this.LayerName, capabilityXml);
            }

            return null;
        }

        /// <summary>
        /// Null when no capabilities are available, and an empty or partial list when parsing
        /// fails.
        /// </summary>
        public virtual async Task<IList<string>> GetLayerNames()
        {
            var capabilityXml = await GetCapabilities();

            if (string.IsNullOrEmpty(capabilityXml) == false)
            {
                return await GetLayerNamesFromCapability(capabilityXml);
            }

            return null;
        }

        /// <summary>
        /// Returns null on a non-success status. Exceptions from the request itself are not caught
        /// here and reach the caller.
        /// </summary>
        protected virtual async Task<string> GetCapabilities()
        {
            using var client = new HttpClient();
            var getCapabilitiesURL = $"{WmsUri}?service=WMS&" +
                $"version={WmsVersion}&request=GetCapabilities";
            using var response = await client.GetAsync(getCapabilitiesURL);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            return null;
        }

        /// <summary>
        /// Takes the first Layer anywhere in the document that has a direct Name child equal to
        /// layerName. It then reads the bounding-box element for WmsVersion, parsing numbers with
        /// the invariant culture. Unlike the name parser, XML and number errors are not caught and
        /// reach the caller.
        /// </summary>
        protected static async Task<Android.Gms.Maps.Model.LatLngBounds> GetLayerBoundsFromCapability(string layerName, string capabilityXml)
        {
            Android.Gms.Maps.Model.LatLngBounds layerBounds = null;
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(RemoveAllNamespaces(capabilityXml)); // Unable to use LoadXml due to namespace prefix present in the node values causing invalid XmlElement.
            var layerNode = xmlDoc.SelectNodes("//Layer").Cast<XmlNode>().FirstOrDefault(node => node.SelectNodes("Name").Cast<XmlNode>().Any(nameNode => nameNode.InnerText == layerName));
            if (layerNode != null)
            {
                if (WmsVersion == "1.1.1")
                {
                    var latLonBoundingBox = layerNode.SelectSingleNode("LatLonBoundingBox");
                    if (latLonBoundingBox != null)
                    {
                        var minx = double.Parse(latLonBoundingBox.Attributes.GetNamedItem("minx").InnerText, CultureInfo.InvariantCulture);
                        var maxx = double.Parse(latLonBoundingBox.Attributes.GetNamedItem("maxx").InnerText, CultureInfo.InvariantCulture);
                        var miny = double.Parse(latLonBoundingBox.Attributes.GetNamedItem("miny").InnerText, CultureInfo.InvariantCulture);
                        var maxy = double.Parse(latLonBoundingBox.Attributes.GetNamedItem("maxy").InnerText, CultureInfo.InvariantCulture);
                        layerBounds = new Android.Gms.Maps.Model.LatLngBounds(new Android.Gms.Maps.Model.LatLng(miny, minx), new Android.Gms.Maps.Model.LatLng(maxy, maxx));
                    }
                }
                else if(WmsVersion == "1.3.0")
                {
                    var EX_GeographicBoundingBox = layerNode.SelectSingleNode("EX_GeographicBoundingBox");
                    if (EX_GeographicBoundingBox != null)
                    {
                        var westBoundLongitude = double.Parse(EX_GeographicBoundingBox.SelectSingleNode("westBoundLongitude").InnerText, CultureInfo.InvariantCulture);
                        var eastBoundLongitude = double.Parse(EX_GeographicBoundingBox.SelectSingleNode("eastBoundLongitude").InnerText, CultureInfo.InvariantCulture);
                        var southBoundLatitude = double.Parse(EX_GeographicBoundingBox.SelectSingleNode("southBoundLatitude").InnerText, CultureInfo.InvariantCulture);
                        var northBoundLatitude = double.Parse(EX_GeographicBoundingBox.SelectSingleNode("northBoundLatitude").InnerText, CultureInfo.InvariantCulture);
                        // LatLng takes latitude first, so the corners are (south, west) and
                        // (north, east).
                        layerBounds = new Android.Gms.Maps.Model.LatLngBounds(new Android.Gms.Maps.Model.LatLng(southBoundLatitude, westBoundLongitude), new Android.Gms.Maps.Model.LatLng(northBoundLatitude, eastBoundLongitude));
                    }
                }
            }
            return await Task.FromResult(layerBounds);
        }

        /// <summary>
        /// Lists the Name of every Layer that has a queryable attribute, whatever its value. Any
        /// exception is logged, such as malformed XML or a queryable Layer with no Name, and the
        /// names gathered so far are returned.
        /// </summary>
        protected static async Task<IList<string>> GetLayerNamesFromCapability(string capabilityXml)
        {
            var layerNames = new List<string>();
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(RemoveAllNamespaces(capabilityXml)); // Unable to use LoadXml due to namespace prefix present in the node values causing invalid XmlElement.

                foreach (XmlNode node in xmlDoc.SelectNodes("//Layer[@queryable]"))
                {
                    layerNames.Add(node.SelectSingleNode("Name").InnerText);
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(WmsTileProvider), "GetLayerNamesFromCapability: Unable to read the Capability XML File " + capabilityXml + " with error " + ex.Message);
            }
            return await Task.FromResult(layerNames);
        }

        /// <summary>
        /// Each tile is MapSize/2^zoom metres wide. x counts east from the left edge and y counts
        /// south from the top. For example, at zoom 1 the tile size is 20037508.34. So x 0, y 0
        /// spans minx -20037508.34 to maxx 0 and miny 0 to maxy 20037508.34, the north-west
        /// quarter.
        /// </summary>
        Android.Gms.Maps.Utils.Geometry.Bounds GetBounds(int x, int y, int zoom)
        {
            double mTileSize = MapSize / Math.Pow(2, zoom);

            // bounds.minX
            double minx = TileOrigin[OriginX] + x * mTileSize;

            // bounds.maxX
            double maxx = TileOrigin[OriginX] + (x + 1) * mTileSize;

            // bounds.minY
            double miny = TileOrigin[OriginY] - ((y + 1) * mTileSize);

            // bounds.maxY
            double maxy = TileOrigin[OriginY] - (y * mTileSize);

            // Bounds takes minx, maxx, miny, maxy in that order.
            return new Android.Gms.Maps.Utils.Geometry.Bounds(minx, maxx, miny, maxy);
        }
        /// <summary>
        /// Renames each element below the root to its local name, so XPath such as //Layer matches
        /// without a namespace manager. Descendants excludes the root itself.
        /// </summary>
        static string RemoveAllNamespaces(string xml)
        {
            XElement xmlDocument = XElement.Parse(xml);
            // ToArray forces the lazy Select to run. The renaming is a side effect of its lambda,
            // so without enumeration no element would be renamed.
            xmlDocument.Descendants().Select(e => e.Name = e.Name.LocalName).ToArray();
            return xmlDocument.ToString();
        }
    }
}
