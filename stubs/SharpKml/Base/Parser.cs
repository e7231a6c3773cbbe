// Stand-in for the SharpKml library, written from its callers in CaltaNo: reads KML text
// into the element tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>
    /// Reads KML into Kml, Document, Folder, Placemark and the geometries. Elements this library
    /// does not model (styles, extended data, overlays and the like) are skipped.
    /// </summary>
    public class Parser
    {
        private bool _Namespaces;

        /// <summary>
        /// The element read from the document's root, or null before parsing or when the root is
        /// not an element this library models.
        /// </summary>
        public Element Root { get; private set; }

        /// <summary>
        /// Parses KML text. With namespaces true only elements in the KML 2.2 namespace are
        /// read; with false elements are matched by local name alone, so files with an older
        /// KML namespace or none are read too. Malformed XML or coordinates throw.
        /// </summary>
        public void ParseString(string xml, bool namespaces)
        {
            if (xml == null)
            {
                throw new ArgumentNullException(nameof(xml));
            }

            Root = null;
            _Namespaces = namespaces;
            XDocument document = XDocument.Parse(xml);
            Root = ReadElement(document.Root);
        }

        private Element ReadElement(XElement source)
        {
            if (Is(source, KmlFormat.KmlName))
            {
                var kml = new Kml();
                kml.Feature = Children(source).Select(ReadFeature).FirstOrDefault(f => f != null);
                return kml;
            }
            return (Element)ReadFeature(source) ?? ReadGeometry(source);
        }

        private Feature ReadFeature(XElement source)
        {
            Feature feature;
            if (Is(source, KmlFormat.DocumentName))
            {
                feature = ReadContainer(source, new Document());
            }
            else if (Is(source, KmlFormat.FolderName))
            {
                feature = ReadContainer(source, new Folder());
            }
            else if (Is(source, KmlFormat.PlacemarkName))
            {
                var placemark = new Placemark();
                placemark.Geometry = Children(source).Select(ReadGeometry).FirstOrDefault(g => g != null);
                feature = placemark;
            }
            else
            {
                return null;
            }

            XElement name = Child(source, KmlFormat.NameName);
            if (name != null)
            {
                feature.Name = name.Value;
            }
            XElement description = Child(source, KmlFormat.DescriptionName);
            if (description != null)
            {
                feature.Description = new Description { Text = description.Value };
            }
            return feature;
        }

        private Container ReadContainer(XElement source, Container container)
        {
            foreach (XElement child in Children(source))
            {
                Feature feature = ReadFeature(child);
                if (feature != null)
                {
                    container.AddFeature(feature);
                }
            }
            return container;
        }

        private Geometry ReadGeometry(XElement source)
        {
            if (Is(source, KmlFormat.PointName))
            {
                var point = new Point();
                point.AltitudeMode = ReadAltitudeMode(source);
                XElement coordinates = Child(source, KmlFormat.CoordinatesName);
                if (coordinates != null)
                {
                    point.Coordinate = KmlFormat.ParseTuples(coordinates.Value).FirstOrDefault();
                }
                return point;
            }
            if (Is(source, KmlFormat.LineStringName))
            {
                return new LineString
                {
                    AltitudeMode = ReadAltitudeMode(source),
                    Coordinates = ReadCoordinates(source)
                };
            }
            if (Is(source, KmlFormat.MultiGeometryName))
            {
                var multiple = new MultipleGeometry();
                foreach (XElement child in Children(source))
                {
                    Geometry geometry = ReadGeometry(child);
                    if (geometry != null)
                    {
                        multiple.AddGeometry(geometry);
                    }
                }
                return multiple;
            }
            return null;
        }

        private CoordinateCollection ReadCoordinates(XElement source)
        {
            XElement coordinates = Child(source, KmlFormat.CoordinatesName);
            if (coordinates == null)
            {
                return null;
            }
            var collection = new CoordinateCollection();
            foreach (Vector vector in KmlFormat.ParseTuples(coordinates.Value))
            {
                collection.Add(vector);
            }
            return collection;
        }

        private AltitudeMode? ReadAltitudeMode(XElement source)
        {
            XElement mode = Child(source, KmlFormat.AltitudeModeName);
            return mode == null ? null : KmlFormat.ParseAltitudeMode(mode.Value);
        }

        private IEnumerable<XElement> Children(XElement source)
        {
            return source.Elements();
        }

        private XElement Child(XElement source, string localName)
        {
            return source.Elements().FirstOrDefault(e => Is(e, localName));
        }

        private bool Is(XElement source, string localName)
        {
            if (source.Name.LocalName != localName)
            {
                return false;
            }
            return !_Namespaces || source.Name.Namespace == KmlFormat.Namespace;
        }
    }
}
