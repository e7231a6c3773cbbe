// Stand-in for the Google Maps Android API utility library:
// com.google.maps.android.heatmaps.HeatmapTileProvider as Xamarin binds it
// (Android.Gms.Maps.Utils.HeatMaps.HeatmapTileProvider), written from the app's calls.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps.Utils.HeatMaps
{
    /// <summary>
    /// Draws weighted points as heatmap tiles: each point spreads its weight over a Gaussian of
    /// the radius (in pixels), the sum is coloured by the gradient up to the maximum intensity
    /// and the tile is a 512 x 512 PNG.
    /// </summary>
    public partial class HeatmapTileProvider : Java.Lang.Object, ITileProvider
    {
        private const int TileSize = 512;
        private const int ColorMapSize = 1000;

        private readonly List<WeightedLatLng> _Data;
        private readonly int _Radius;
        private readonly double _MaxIntensity;
        private readonly int[] _ColorMap;
        private readonly double[] _Kernel;

        private HeatmapTileProvider(List<WeightedLatLng> data, Gradient gradient, double opacity, int radius, double maxIntensity)
        {
            _Data = data;
            _Radius = radius;
            _MaxIntensity = maxIntensity;
            _ColorMap = MakeColorMap(gradient, opacity);
            _Kernel = new double[2 * radius + 1];
            double sigma = radius / 3.0;
            for (int i = -radius; i <= radius; i++)
            {
                _Kernel[i + radius] = Math.Exp(-i * i / (2 * sigma * sigma));
            }
        }

        /// <summary>
        /// The heatmap tile at x, y and zoom, or TileProvider.NoTile when no point reaches it.
        /// </summary>
        public Tile GetTile(int x, int y, int zoom)
        {
            double tileWidth = 1.0 / Math.Pow(2, zoom);
            double pixel = tileWidth / TileSize;
            double left = x * tileWidth;
            double top = y * tileWidth;
            double[] intensity = new double[TileSize * TileSize];
            bool reached = false;
            foreach (WeightedLatLng point in _Data)
            {
                int px = (int)Math.Floor((CameraUpdateFactory.WorldX(point.Position.Longitude) - left) / pixel);
                int py = (int)Math.Floor((CameraUpdateFactory.WorldY(point.Position.Latitude) - top) / pixel);
                if (px < -_Radius || px >= TileSize + _Radius || py < -_Radius || py >= TileSize + _Radius)
                {
                    continue;
                }
                for (int dy = -_Radius; dy <= _Radius; dy++)
                {
                    int ty = py + dy;
                    if (ty < 0 || ty >= TileSize)
                    {
                        continue;
                    }
                    for (int dx = -_Radius; dx <= _Radius; dx++)
                    {
                        int tx = px + dx;
                        if (tx >= 0 && tx < TileSize)
                        {
                            intensity[ty * TileSize + tx] += point.Weight * _Kernel[dx + _Radius] * _Kernel[dy + _Radius];
                            reached = true;
                        }
                    }
                }
            }
            if (!reached)
            {
                return TileProvider.NoTile;
            }

            // When no maximum intensity was set, this stub scales each tile by the highest summed
            // value within that one tile alone, so the same sum can get different colours on
            // neighbouring tiles. The utility library instead derives the maximum from all the
            // points for each zoom level, which colours equal sums alike across tiles.
            double max = _MaxIntensity;
            if (max <= 0)
            {
                foreach (double value in intensity)
                {
                    max = Math.Max(max, value);
                }
            }
            byte[] rgba = new byte[TileSize * TileSize * 4];
            for (int i = 0; i < intensity.Length; i++)
            {
                if (intensity[i] > 0 && max > 0)
                {
                    int color = _ColorMap[(int)Math.Min(ColorMapSize - 1, intensity[i] / max * (ColorMapSize - 1))];
                    rgba[4 * i] = (byte)(color >> 16);
                    rgba[4 * i + 1] = (byte)(color >> 8);
                    rgba[4 * i + 2] = (byte)color;
                    rgba[4 * i + 3] = (byte)(color >> 24);
                }
            }
            return new Tile(TileSize, TileSize, EncodePng(rgba));
        }

        /// <summary>
        /// ARGB colours for intensities 0 to the maximum: below the first start point the first
        /// colour fades in from transparent, between start points colours blend linearly; alpha
        /// is scaled by the opacity.
        /// </summary>
        private static int[] MakeColorMap(Gradient gradient, double opacity)
        {
            int[] colors = gradient.Colors;
            float[] starts = gradient.StartPoints;
            int[] map = new int[ColorMapSize];
            for (int i = 0; i < ColorMapSize; i++)
            {
                double f = i / (double)(ColorMapSize - 1);
                int from = colors[0];
                int to = colors[0];
                double t = 1;
                if (f < starts[0])
                {
                    from = colors[0] & 0x00ffffff;
                    t = starts[0] > 0 ? f / starts[0] : 1;
                }
                else
                {
                    int k = 0;
                    while (k + 1 < starts.Length && starts[k + 1] <= f)
                    {
                        k++;
                    }
                    from = colors[k];
                    to = k + 1 < colors.Length ? colors[k + 1] : colors[k];
                    t = k + 1 < starts.Length ? (f - starts[k]) / (starts[k + 1] - starts[k]) : 0;
                }
                int color = 0;
                for (int shift = 0; shift < 32; shift += 8)
                {
                    double channel = ((from >> shift) & 0xff) * (1 - t) + ((to >> shift) & 0xff) * t;
                    if (shift == 24)
                    {
                        channel *= opacity;
                    }
                    color |= ((int)Math.Round(channel) & 0xff) << shift;
                }
                map[i] = color;
            }
            return map;
        }

        /// <summary>
        /// A PNG (8-bit RGBA, no filtering) of a TileSize square.
        /// </summary>
        private static byte[] EncodePng(byte[] rgba)
        {
            using MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, TileSize);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), TileSize);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            using MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                for (int row = 0; row < TileSize; row++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(rgba, row * TileSize * 4, TileSize * 4);
                }
            }
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
            data.CopyTo(chunk, 4);
            uint crc = 0xffffffff;
            foreach (byte b in chunk)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
                }
            }
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(chunk);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }
}
