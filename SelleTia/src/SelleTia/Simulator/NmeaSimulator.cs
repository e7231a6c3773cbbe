using System;

namespace SelleTia.Simulator
{
    public class NmeaSimulator : Simulator
    {
        public NmeaSimulator()
        {
        }

        public NmeaSimulator(int interval) : base(interval)
        {
        }

        /// <summary>
        /// Reads only GGA and RMC sentences; other lines are skipped and both kinds become their
        /// own entries.
        /// </summary>
        public override int Parse(string gpsText)
        {
            _GpsDataList.Clear();
            // RMC carries no fix quality or altitude, so they are copied from the most recent GGA;
            // before any GGA they default to Invalid and -1.
            string fixQuality = FIXQUALITY.Invalid.ToString();
            string altitude = "-1";
            var gpsLines = gpsText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in gpsLines)
            {
                var gpsData = line.Split(',');
                // Shorter lines are ignored rather than failing on a missing field.
                if (gpsData.Length >= 10)
                {
                    if (gpsData[0] == "$GPGGA" || gpsData[0] == "$GNGGA")
                    {
                        GPSData data = new GPSData(true)
                        {
                            FixTime = gpsData[1],
                            Latitude = gpsData[2],
                            LatitudeHemisphere = gpsData[3],
                            Longitude = gpsData[4],
                            LongitudeHemisphere = gpsData[5],
                            FixQuality = fixQuality = gpsData[6],
                            Satellites = gpsData[7],
                            Altitude = altitude=gpsData[9],
                            ReadFlag = false,
                            EntryDateTime = DateTime.Now
                        };

                        // Any non-empty quality other than the text Invalid marks the fix active.
                        if (data.FixQuality != "" && data.FixQuality != "Invalid")
                        {
                            data.GPSFix = "A";
                        }
                        _GpsDataList.Add(data);
                    }
                }

                if (gpsData.Length >= 10)
                {
                    if (gpsData[0] == "$GPRMC" || gpsData[0] == "$GNRMC")
                    {
                        GPSData data = new GPSData(true)
                        {
                            FixTime = gpsData[1],
                            GPSFix = gpsData[2],
                            Latitude = gpsData[3],
                            LatitudeHemisphere = gpsData[4],
                            Longitude = gpsData[5],
                            LongitudeHemisphere = gpsData[6],
                            Speed = gpsData[7],
                            Course = gpsData[8],
                            FixDate = gpsData[9],
                            ReadFlag = false,
                            FixQuality = fixQuality,
                            Altitude = altitude,
                            EntryDateTime = DateTime.Now
                        };
                        _GpsDataList.Add(data);
                    }
                }
            }
            return _GpsDataList.Count;
        }
    }
}
