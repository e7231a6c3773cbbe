// Stand-in for the SharpKml library, written from its callers in CaltaNo: the KML 2.2 names
// and text forms that Parser and Serializer share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>
    /// The KML 2.2 namespace, element names and the text forms of coordinates and altitude modes.
    /// </summary>
    internal static class KmlFormat
    {
        /// <summary>
        /// The OGC KML 2.2 namespace, which Google Earth reads.
        /// </summary>
        public static readonly XNamespace Namespace = "http://www.opengis.net/kml/2.2";

        public const string KmlName = "kml";
        public const string DocumentName = "Document";
        public const string FolderName = "Folder";
        public const string PlacemarkName = "Placemark";
        public const string NameName = "name";
        public const string DescriptionName = "description";
        public const string PointName = "Point";
        public const string LineStringName = "LineString";
        public const string MultiGeometryName = "MultiGeometry";
        public const string CoordinatesName = "coordinates";
        public const string AltitudeModeName = "altitudeMode";

        // KML allows no spaces inside a tuple, but hand-written files often put one after the
        // commas, so those are closed up before the text is split into tuples.
        private static readonly Regex CommaSpacing = new Regex(@"\s*,\s*", RegexOptions.Compiled);

        /// <summary>
        /// Writes one tuple as longitude,latitude[,altitude] in invariant culture.
        /// </summary>
        public static string FormatTuple(Vector vector)
        {
            var text = new StringBuilder();
            text.Append(vector.Longitude.ToString(CultureInfo.InvariantCulture));
            text.Append(',');
            text.Append(vector.Latitude.ToString(CultureInfo.InvariantCulture));
            if (vector.Altitude.HasValue)
            {
                text.Append(',');
                text.Append(vector.Altitude.Value.ToString(CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        /// <summary>
        /// Writes the tuples one per line, as the content of a coordinates element.
        /// </summary>
        public static string FormatTuples(IEnumerable<Vector> vectors)
        {
            return string.Join("\n", vectors.Select(FormatTuple));
        }

        /// <summary>
        /// Reads whitespace-separated longitude,latitude[,altitude] tuples. A tuple with fewer
        /// than two values, or a value that is not a number, is an error.
        /// </summary>
        public static List<Vector> ParseTuples(string text)
        {
            var vectors = new List<Vector>();
            string joined = CommaSpacing.Replace(text ?? string.Empty, ",");
            foreach (string tuple in joined.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = tuple.Split(',');
                if (parts.Length < 2)
                {
                    throw new FormatException("KML coordinate tuple '" + tuple + "' needs at least longitude and latitude.");
                }
                double longitude = ParseNumber(parts[0], tuple);
                double latitude = ParseNumber(parts[1], tuple);
                if (parts.Length >= 3 && parts[2].Length > 0)
                {
                    vectors.Add(new Vector(latitude, longitude, ParseNumber(parts[2], tuple)));
                }
                else
                {
                    vectors.Add(new Vector(latitude, longitude));
                }
            }
            return vectors;
        }

        /// <summary>
        /// The KML spelling of an altitude mode.
        /// </summary>
        public static string FormatAltitudeMode(AltitudeMode mode)
        {
            switch (mode)
            {
                case AltitudeMode.RelativeToGround:
                    return "relativeToGround";
                case AltitudeMode.Absolute:
                    return "absolute";
                default:
                    return "clampToGround";
            }
        }

        /// <summary>
        /// The altitude mode a KML value names, or null for a value KML 2.2 does not define.
        /// </summary>
        public static AltitudeMode? ParseAltitudeMode(string text)
        {
            switch ((text ?? string.Empty).Trim())
            {
                case "clampToGround":
                    return AltitudeMode.ClampToGround;
                case "relativeToGround":
                    return AltitudeMode.RelativeToGround;
                case "absolute":
                    return AltitudeMode.Absolute;
                default:
                    return null;
            }
        }

        private static double ParseNumber(string value, string tuple)
        {
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                throw new FormatException("KML coordinate tuple '" + tuple + "' holds '" + value + "', which is not a number.");
            }
            return number;
        }
    }
}
