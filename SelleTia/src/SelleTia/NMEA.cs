/*
 * Turns raw NMEA text into GPSData updates. Push buffers the text and cuts out each sentence
 * running from one '$' to the next. ParseUpdateGpsData then copies fields of RMC, GGA, GSA, HDT
 * and VTG sentences, with a GP or GN talker, into one shared GPSData. After each sentence, when
 * OnNmeaData has subscribers, a reading that jumped from the previous snapshot is held back, and
 * any other reading is pushed as a copy. Each push re-arms a timer that raises onNmeaError if
 * pushes stop.
 */
using System;
using System.IO;
using System.Threading;


namespace SelleTia
{
    [Serializable]
    public class Nmea
    {
        public event NmeaEventHandler OnNmeaData;
        public event ErrorEventHandler onNmeaError;

        private string _Queue;
        private GPSData _GpsData;
        private GPSData _LastGpsData;
        private Timer _GpsNullTimer;
        private int _StaleLimit_ms;

        /// <summary>
        /// Replacing the data pushes it to subscribers at once, which skips the jump check and
        /// ReadFlag.
        /// </summary>
        public GPSData Data
        {
            get { return _GpsData; }
            set
            {
                _GpsData = value;
                PushToDataSubscribers(_GpsData);
            }
        }

        public bool NmeaFormat
        {
            get { return Data.NmeaFormat; }
            set { Data.NmeaFormat = value; }
        }

        public Distance GpsAntennaHeight { get; set; }

        /// <summary>
        /// The timer is created stopped, so continuity errors can only follow a first push.
        /// </summary>
        public Nmea(bool nmeaFormat = true, int gnssStaleTimeout = 5000)
        {
            _GpsData = new GPSData(nmeaFormat);
            _GpsNullTimer = new Timer(OnGpsNullTimerFinish);
            _StaleLimit_ms = gnssStaleTimeout;
        }

        /// <summary>
        /// Push a string of raw NMEA sentences
        /// </summary>
        /// <param name="rawNmea"></param>
        public void Push(string rawNmea)
        {
            // _Queue starts null, which string concatenation treats as empty.
            _Queue += rawNmea;

            int indexStart = 0;
            int indexEnd = 0;
            string message = string.Empty;

            // A sentence is cut only once a later '$' is seen, so the last sentence waits in the
            // queue for the next Push, and any trailing line break stays on the cut message.
            while (_Queue.IndexOf('$') != -1)
            {
                indexStart = _Queue.IndexOf('$');
                indexEnd = _Queue.IndexOf('$', indexStart + 1);

                if (indexStart == -1 || indexEnd == -1)
                    break;

                message = _Queue.Substring(indexStart, indexEnd - indexStart);
                
                _Queue = _Queue.Remove(indexStart, indexEnd - indexStart);

                ParseUpdateGpsData(message);
            }
        }

        /// <summary>
        /// Parse the queue of raw NMEA sentences literally as received. Also called Tokenizing.
        /// en.wikipedia.org/wiki/Tokenising
        /// </summary>
        /// <param name="nmeaString"></param>
        private void ParseUpdateGpsData(string nmeaString)
        {
            string[] fields = nmeaString.Split(',');
            if (fields[0] == "$GPRMC" || fields[0] == "$GNRMC")
            {
                if (fields.Length >= 10)
                {
                    // Order matters here. The hemisphere setters flip the sign of the value just
                    // stored, and FixDate keeps the time of day set by FixTime, whose own parse
                    // keeps the stored date.
                    _GpsData.FixTime = fields[1];
                    _GpsData.GPSFix = fields[2];
                    _GpsData.Latitude = fields[3];
                    _GpsData.LatitudeHemisphere = fields[4];
                    _GpsData.Longitude = fields[5];
                    _GpsData.LongitudeHemisphere = fields[6];
                    _GpsData.Speed = fields[7];
                    _GpsData.Course = fields[8];
                    _GpsData.FixDate = fields[9];
                    _GpsData.ReadFlag = false;
                    _GpsData.EntryDateTime = DateTime.Now;
                }
            }
            else if (fields[0] == "$GPGGA" || fields[0] == "$GNGGA")
            {
                if (fields.Length >= 10)
                {
                    _GpsData.FixTime = fields[1];
                    _GpsData.Latitude = fields[2];
                    _GpsData.LatitudeHemisphere = fields[3];
                    _GpsData.Longitude = fields[4];
                    _GpsData.LongitudeHemisphere = fields[5];
                    _GpsData.FixQuality = fields[6];
                    _GpsData.Satellites = fields[7];
                    _GpsData.Altitude = fields[9];
                    _GpsData.ReadFlag = false;
                    _GpsData.EntryDateTime = DateTime.Now;

                    // GGA has no A/V status field, so any fix quality other than Invalid marks the
                    // fix as valid.
                    if (_GpsData.FixQuality != "" && _GpsData.FixQuality != "Invalid")
                        _GpsData.GPSFix = "A";
                }
            }
            else if (fields[0] == "$GPGSA" || fields[0] =="$GNGSA")
            {
                if (fields.Length >= 18)
                {
                    _GpsData.HDOP = fields[16];
                    // The last GSA field also carries the '*hh' checksum, so only the part before
                    // '*' is kept.
                    _GpsData.VDOP = fields[17].Split('*')[0];
                }
            }
            else if (fields[0] == "$GPHDT" || fields[0] == "$GNHDT")
            {
                if (fields.Length >= 3)
                {
                    _GpsData.Course = fields[1];
                }
            }
            else if (fields[0] == "$GPVTG" || fields[0] == "$GNVTG")
            {
                if (fields.Length >= 6)
                {
                    // In the standard VTG layout, field 5 is the speed over ground in knots.
                    _GpsData.Speed = fields[5];
                }
            }


            if (OnNmeaData != null)
            {
                // Positions that jump 60 or more from the last one are flagged as not readable.
                if (_LastGpsData != null && _LastGpsData.Position.IsNull == false)
                {
                    if (GeoUtils.GetDistance(_GpsData.Position, _LastGpsData.Position).Value >= 60)
                    {
                        // ReadFlag is only cleared by the next RMC or GGA sentence, so GSA, HDT
                        // and VTG sentences in between are not pushed either.
                        _GpsData.ReadFlag = true;
                    }
                }

                if (_GpsData.ReadFlag == false)
                {
                     PushToDataSubscribers(_GpsData);
                }
            }

            // The snapshot is taken after flagging as well, so a single jump is flagged once and
            // later readings are compared with the new position.
            _LastGpsData = _GpsData.Clone();
        }

        private void PushToDataSubscribers(GPSData gpsData)
        {
            if (OnNmeaData != null)
            {
                if (gpsData != null)
                {
                    // Subscribers get a copy with the antenna height taken off, so the stored
                    // altitude stays as the receiver reported it.
                    gpsData = gpsData.Clone();
                    Coordinates coordinates = gpsData.Position;
                    coordinates.Altitude = coordinates.Altitude - GpsAntennaHeight;
                    gpsData.Position = coordinates;
                }

                OnNmeaData(this, new NmeaEventArgs(gpsData));
                // A due time with period 0 makes a one-shot timer. Each push restarts it, so
                // onNmeaError fires once on a thread-pool thread for every silence longer than the
                // stale limit.
                _GpsNullTimer.Change(_StaleLimit_ms, 0);
            }
        }

        private void OnGpsNullTimerFinish(object state)
        {
            if (onNmeaError != null)
            {
                onNmeaError(this, new ErrorEventArgs(new NmeaDataContinuityException()));
            }
        }

        public void Clear()
        {
            // Only the buffered text is dropped; the parsed data, the last snapshot and the timer
            // are kept.
            _Queue = string.Empty;
        }
    }
}
