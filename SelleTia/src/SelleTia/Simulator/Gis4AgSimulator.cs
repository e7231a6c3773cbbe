/*
 * Writes and reads GPS records as comma-separated lines tagged $GIS4AG, one record per line:
 * latitude, longitude, altitude, speed, course, satellites, fix quality and fix time as
 * ddMMyyyyHHmmss. Output emits the records held in _GpsDataList after base.Output runs, and Parse
 * replaces that list from text in the same layout.
 */
using System;
using System.Globalization;
using System.Text;

namespace SelleTia.Simulator
{
    public class Gis4AgSimulator : Simulator
    {
        public Gis4AgSimulator()
        {
        }

        public Gis4AgSimulator(int interval) : base(interval)
        {
        }

        public override string Output(double frequency)
        {
            // Runs before the list is read; its returned text is discarded.
            base.Output(frequency);

            var sb = new StringBuilder();

            foreach (var item in _GpsDataList)
            {
                sb.AppendLine(string.Format("$GIS4AG,{0},{1},{2},{3},{4},{5},{6},{7}",
                item.Latitude,
                item.Longitude,
                item.Altitude,
                item.Speed,
                item.Course,
                item.Satellites,
                item.FixQuality,
                item.FixDateTime.ToString("ddMMyyyyHHmmss")
                ));
            }

            return sb.ToString();
        }

        public override int Parse(string gpsText)
        {
            _GpsDataList.Clear();

            string[] stringSeparators = new string[] { Environment.NewLine };
            // Lines are split on Environment.NewLine, so text with other line endings stays one
            // line; blank lines are dropped.
            var gpsLines = gpsText.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in gpsLines)
            {
                // Field 0, the tag, is not checked; a line with fewer than nine fields throws, and
                // a malformed date throws FormatException.
                var gisData = line.Split(',');

                GPSData gpsData = new GPSData(false)
                {
                    Latitude = gisData[1],
                    Longitude = gisData[2],
                    Altitude = gisData[3],
                    Speed = gisData[4],
                    Course = gisData[5],
                    Satellites = gisData[6],
                    FixQuality = gisData[7],
                    FixDateTime = DateTime.ParseExact(gisData[8], "ddMMyyyyHHmmss", CultureInfo.InvariantCulture)
                };

                _GpsDataList.Add(gpsData);
            }
            return _GpsDataList.Count;
        }
    }
}
