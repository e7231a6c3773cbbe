// Stand-in for the SharpKml library, written from its callers in CaltaNo: writes an element
// tree as KML 2.2 text.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>
    /// Turns an element tree into KML 2.2 XML in the http://www.opengis.net/kml/2.2 namespace.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// The XML written by the last call to Serialize, or null before the first call.
        /// </summary>
        public string Xml { get; private set; }

        /// <summary>
        /// Writes the element and everything under it, with a UTF-8 XML declaration and indented
        /// lines, and keeps the text in Xml. The root is normally a Kml element.
        /// </summary>
        public void Serialize(Element root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            var document = new XDocument(new XDeclaration("1.0", "utf-8", null), Write(root));
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                IndentChars = "  ",
                NewLineChars = "\n"
            };
            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    document.Save(writer);
                }
                Xml = Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static XElement Write(Element element)
        {
            switch (element)
            {
                case Kml kml:
                    return Node(KmlFormat.KmlName, kml.Feature == null ? null : Write(kml.Feature));
                case Document document:
                    return WriteContainer(KmlFormat.DocumentName, document);
                case Folder folder:
                    return WriteContainer(KmlFormat.FolderName, folder);
                case Placemark placemark:
                    XElement written = WriteFeature(KmlFormat.PlacemarkName, placemark);
                    if (placemark.Geometry != null)
                    {
                        written.Add(Write(placemark.Geometry));
                    }
                    return written;
                case Description description:
                    return Node(KmlFormat.DescriptionName, description.Text ?? string.Empty);
                case Point point:
                    return Node(KmlFormat.PointName,
                        WriteAltitudeMode(point.AltitudeMode),
                        point.Coordinate == null ? null : Node(KmlFormat.CoordinatesName, KmlFormat.FormatTuple(point.Coordinate)));
                case LineString line:
                    return Node(KmlFormat.LineStringName, WriteAltitudeMode(line.AltitudeMode), WriteCoordinates(line.Coordinates));
                case MultipleGeometry multiple:
                    XElement group = Node(KmlFormat.MultiGeometryName);
                    foreach (Geometry child in multiple.Geometry)
                    {
                        group.Add(Write(child));
                    }
                    return group;
                case CoordinateCollection coordinates:
                    return WriteCoordinates(coordinates);
                default:
                    // This stub throws for any element type not matched above, unlike SharpKml,
                    // whose serializer writes every element type its library defines, such as
                    // styles.
                    throw new NotSupportedException("Cannot serialize " + element.GetType().Name + ".");
            }
        }

        // KML 2.2 orders a feature's children as name, then description, then the rest.
        private static XElement WriteFeature(string name, Feature feature)
        {
            XElement written = Node(name);
            if (feature.Name != null)
            {
                written.Add(Node(KmlFormat.NameName, feature.Name));
            }
            if (feature.Description != null)
            {
                written.Add(Write(feature.Description));
            }
            return written;
        }

        private static XElement WriteContainer(string name, Container container)
        {
            XElement written = WriteFeature(name, container);
            foreach (Feature child in container.Features)
            {
                written.Add(Write(child));
            }
            return written;
        }

        private static XElement WriteAltitudeMode(AltitudeMode? mode)
        {
            return mode.HasValue ? Node(KmlFormat.AltitudeModeName, KmlFormat.FormatAltitudeMode(mode.Value)) : null;
        }

        private static XElement WriteCoordinates(CoordinateCollection coordinates)
        {
            return coordinates == null ? null : Node(KmlFormat.CoordinatesName, KmlFormat.FormatTuples(coordinates));
        }

        private static XElement Node(string name, params object[] content)
        {
            return new XElement(KmlFormat.Namespace + name, content);
        }
    }
}
