/*
 * Converts coordinates to SharpKml vectors and writes tracks as tab-separated text, with altitude
 * in meters in both cases. The writer emits one latitude, longitude and altitude line per point,
 * and writes nothing for a null or empty track.
 */
using SelleTia;
using SelleTia.Serialization;
using System.Text;


namespace CaltaNo
{
    public static class CoordiantesExtensions
    {
        public static SharpKml.Base.Vector Vector(this Coordinates crd)
        {
            return new SharpKml.Base.Vector(crd.Latitude, crd.Longitude, crd.Altitude.ConvertTo(DistanceUnits.METERS));
        }
    }

    public class XyzSerializer : Serializer, ITrackSerializer
    {
        public XyzSerializer(string filePath) : base(filePath + ".xyz")
        {
        }

        public Track Deserialize()
        {
            throw new System.NotImplementedException();
        }

        public void Serialize(Track track)
        {
            if (track == null || (track != null && track.Points.Count == 0)) return;
            var csv = new StringBuilder();
            foreach (var point in track.Points)
            {
                // Invariant formatting keeps a dot as the decimal separator under any culture, so
                // the columns parse the same everywhere.
                csv.AppendLine(FormattableString.Invariant($"{point.Position.Latitude}\t{point.Position.Longitude}\t{point.Position.Altitude.ConvertTo(DistanceUnits.METERS)}"));
            }

            WriteToFile(csv.ToString());
        }
    }


}
