// Stand-in for a WMS map server (OGC Web Map Service 1.3.0), such as the built-in layer's server
// that MapModeFragment adds and the servers typed into WmsFragment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using DrataNix;

namespace Devices
{
    /// <summary>
    /// Answers GetCapabilities with the layers it is given (name and geographic bounds), and
    /// GetMap (its bbox four numbers with decimal points) with a PNG of the asked width and height
    /// in one colour of the asked layer; a map renderer is not rebuilt.
    /// </summary>
    public sealed class WmsServer : HttpDevice
    {
        private readonly IList<(string Name, double West, double South, double East, double North)> _Layers;

        /// <summary>
        /// A server on the port for the layers.
        /// </summary>
        public WmsServer(int port, IList<(string Name, double West, double South, double East, double North)> layers, TextWriter log)
            : base("wms", port, log)
        {
            _Layers = layers;
        }

        /// <summary>
        /// The capabilities, a map image, or 400 for another request, an unknown layer or a bad
        /// bbox.
        /// </summary>
        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string kind = request.QueryString["request"];
            if (string.Equals(kind, "GetCapabilities", StringComparison.OrdinalIgnoreCase))
            {
                Reply(response, 200, "text/xml", Encoding.UTF8.GetBytes(Capabilities()));
                return;
            }
            string layer = request.QueryString["layers"];
            int width, height;
            if (string.Equals(kind, "GetMap", StringComparison.OrdinalIgnoreCase) && _Layers.Any(l => l.Name == layer)
                && int.TryParse(request.QueryString["width"], out width) && int.TryParse(request.QueryString["height"], out height)
                && (request.QueryString["bbox"] ?? "").Split(',') is { Length: 4 } bbox && bbox.All(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            {
                Reply(response, 200, "image/png", Png(width, height, layer.Sum(c => c)));
                return;
            }
            Reply(response, 400, "text/plain", Encoding.UTF8.GetBytes("unsupported request"));
        }

        private string Capabilities()
        {
            var text = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                + "<WMS_Capabilities version=\"1.3.0\" xmlns=\"http://www.opengis.net/wms\">\n"
                + "<Service><Name>WMS</Name><Title>Stand-in WMS</Title></Service>\n"
                + "<Capability><Request><GetCapabilities><Format>text/xml</Format></GetCapabilities>"
                + "<GetMap><Format>image/png</Format></GetMap></Request>\n<Layer><Title>Layers</Title><CRS>EPSG:3857</CRS>\n");
            foreach (var l in _Layers)
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "<Layer queryable=\"1\"><Name>{0}</Name><Title>{0}</Title><EX_GeographicBoundingBox>"
                    + "<westBoundLongitude>{1}</westBoundLongitude><eastBoundLongitude>{3}</eastBoundLongitude>"
                    + "<southBoundLatitude>{2}</southBoundLatitude><northBoundLatitude>{4}</northBoundLatitude>"
                    + "</EX_GeographicBoundingBox></Layer>\n", System.Security.SecurityElement.Escape(l.Name), l.West, l.South, l.East, l.North);
            }
            return text.Append("</Layer></Capability></WMS_Capabilities>\n").ToString();
        }

        /// <summary>
        /// A PNG (8-bit RGBA, no filtering) of one half-transparent colour chosen by seed.
        /// </summary>
        private static byte[] Png(int width, int height, int seed)
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int x = 0; x < width; x++)
                {
                    row[1 + x * 4] = (byte)(seed * 37);
                    row[2 + x * 4] = (byte)(seed * 91);
                    row[3 + x * 4] = (byte)(seed * 53);
                    row[4 + x * 4] = 128;
                }
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Length, type, data and the standard CRC-32 of type and data (DrataNix's CRC inverted).
        /// </summary>
        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)~Crc32.calculate_crc32(0xFFFFFFFF, ref typed, 0, typed.Length)));
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
