/*
 * Writes a track to a KML file as a folder of per-point placemarks, plus one line placemark that
 * links those points in track order. The SharpKml DOM is built in memory, serialized to XML and
 * passed to the inherited WriteToFile. Nothing is written for a null or empty track.
 */
using SelleTia;
using SelleTia.Serialization;
using SharpKml.Dom;


namespace CaltaNo
{
    public class KmlSerializer : Serializer, ITrackSerializer
    {
        /// <summary>
        /// The .kml extension is always appended, so callers pass the path without it.
        /// </summary>
        public KmlSerializer(string filePath) : base(filePath + ".kml")
        {
        }

        public void Serialize(Track track)
        {
            if (track == null || (track != null && track.Points.Count == 0)) return;
            var document = new Document();

            var pointsFolder = new Folder();
            pointsFolder.Name = "Points";
            var cc = new CoordinateCollection();
            for (int i = 0; i < track.Points.Count; i++)
            {
                Coordinates crd = track.Points[i].Position;
                var p1 = track.Points[i].Position.Vector();
                var sp = new Point();
                sp.Coordinate = p1;
                // Absolute mode places the point at its stated altitude above sea level instead of
                // clamping it to the ground.
                sp.AltitudeMode = AltitudeMode.Absolute;
                var pin = new Placemark
                {
                    Name = crd.Altitude.ToString(),
                    Geometry = sp,
                    Description = new Description() { Text = "Defined Gradient:" + track.Points[i].DefinedGrade.ToString()}
                };
                pointsFolder.AddFeature(pin);
                // Reusing each pin's coordinate keeps the line's vertices identical to the pins
                // and in the same order.
                cc.Add(sp.Coordinate);
            }
            document.AddFeature(pointsFolder);


            var l = new LineString();
            l.Coordinates = cc;
            l.AltitudeMode = AltitudeMode.Absolute;
            var p = new Placemark();
            p.Name = "Track";
            p.Geometry = l;
            document.AddFeature(p);

            var kml = new SharpKml.Dom.Kml();
            kml.Feature = document;
            SharpKml.Base.Serializer serializer = new SharpKml.Base.Serializer();
            serializer.Serialize(kml);
            WriteToFile(serializer.Xml);
        }

        public Track Deserialize()
        {
            throw new System.NotImplementedException();
        }
    }


}
