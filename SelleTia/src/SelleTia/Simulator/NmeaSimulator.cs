/*
 * Reads NMEA GGA and RMC sentences from either the GP or GN talker into GPS records; other
 * sentences and lines with fewer than ten comma fields are ignored. Parse clears the list first
 * and returns the number of records it then holds.
 */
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

        public override int Parse(string gpsText)
        {
            _GpsDataList.Clear();
            // The latest GGA fix quality and altitude are remembered so that RMC records, which
            // carry neither, reuse them; before any GGA line they default to the Invalid name and
            // -1, so sentence order in the text matters.
            string fixQuality = FIXQUALITY.Invalid.ToString();
            string altitude = "-1";
            var gpsLines = gpsText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in gpsLines)
            {
                var fields = line.Split(',');
                if (fields.Length >= 10)
                {
                    if (fields[0] == "$GPGGA" || fields[0] == "$GNGGA")
                    {
                        // GGA field 8 is skipped and altitude comes from field 9; the assignments
                        // in the initializer also update the remembered values, and EntryDateTime
                        // is the parse time, not the fix time.
                        GPSData data = new GPSData(true)
                        {
                            FixTime = fields[1],
                            Latitude = fields[2],
                            LatitudeHemisphere = fields[3],
                            Longitude = fields[4],
                            LongitudeHemisphere = fields[5],
                            FixQuality = fixQuality = fields[6],
                            Satellites = fields[7],
                            Altitude = altitude=fields[9],
                            ReadFlag = false,
                            EntryDateTime = DateTime.Now
                        };

                        // A non-empty fix quality other than Invalid sets GPSFix to A.
                        if (data.FixQuality != "" && data.FixQuality != "Invalid")
                        {
                            data.GPSFix = "A";
                        }
                        _GpsDataList.Add(data);
                    }
                }

                if (fields.Length >= 10)
                {
                    if (fields[0] == "$GPRMC" || fields[0] == "$GNRMC")
                    {
                        // RMC supplies the status as GPSFix plus speed, course and date, while fix
                        // quality and altitude come from the last GGA line.
                        GPSData data = new GPSData(true)
                        {
                            FixTime = fields[1],
                            GPSFix = fields[2],
                            Latitude = fields[3],
                            LatitudeHemisphere = fields[4],
                            Longitude = fields[5],
                            LongitudeHemisphere = fields[6],
                            Speed = fields[7],
                            Course = fields[8],
                            FixDate = fields[9],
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
