using System;
using System.Text;
using System.Globalization;


namespace SelleTia
{
    /// <summary>
    /// Class to collect GPS data (eg NMEA sentences). The data is formatted
    /// to allow easy extraction of key position data.
    /// </summary>
    [Serializable]
    public class GPSData
    {
        /// <summary>
        /// Internal class variables
        /// </summary>
        #region Internal class variables
        private bool _bGpsFix;
        /// <summary>
        /// Latitude and longitude are held as signed decimal degrees once the hemisphere setters
        /// have run.
        /// </summary>
        private double _dLat;
        private string _sLatHem;
        private double _dLon;
        private string _sLonHem;
        /// <summary>
        /// Speed is held in miles per hour. In NMEA mode, FormatSpeed converts knots to mph.
        /// </summary>
        private double _dSpeed;
        private Distance _dAltitude;
        private double _dCourse;
        private DateTime _FixDateTime;
        private int _iNoSatellites;
        private FIXQUALITY _FixQuality;
        private bool _ReadFlag;
        private DateTime _EntryDateTime;
        private Coordinates _position;
        private bool _bNmeaFormat;
        private double _dHDOP;                                                      //Horizontal Dilution of Precision
        private double _dVDOP;                                                      //Vertical Dilution of Precision
        private double _dEllipsoidHeight;
        private double _dSpeedFilter;
        private double _dCalCourse;
        /// <summary>
        /// Holds the coordinates before the latest Latitude or Longitude update, as the source for
        /// the derived course.
        /// </summary>
        private Coordinates _tmpPosition;
        private Coordinates _prvPosition;
        #endregion 

        /// <summary>
        /// Instantiation of the class for NMEA formatted data.
        /// </summary>
        public GPSData() : this(true)
        {
        }

        /// <summary>
        /// Instantiation of the class. Arguments initiate the start 
        /// conditions and flags for the class variables.
        /// </summary>
        public GPSData(bool NmeaFormat)
        {
            // Stays true until a full RMC or GGA sentence has been parsed.
            _ReadFlag = true;        // Initiate the ReadFlag to prevent pointless reading of the class variables.
            _bNmeaFormat = NmeaFormat;     // Set whether the data is processed as NMEA strings
            _dSpeedFilter = 0.1;     // Default speed threshold
            // -1 marks that no DOP value has been received or parsed.
            _dHDOP = -1;
            _dVDOP = -1;
            _dSpeed = 0;
            _dCourse = 0;
            _dAltitude = new Distance(0, Distance.DefaultUnits);
        }

        /// <summary>
        /// Used to set the flag that is required for NMEA sentences
        /// </summary>
        public bool NmeaFormat
        {
            get { return _bNmeaFormat; }
            set { _bNmeaFormat = value; }
        }

        /// <summary>
        /// The GPS fix status.
        /// </summary>
        public string GPSFix
        {
            get { return _bGpsFix.ToString(); }
            set
            {
                if (_bNmeaFormat == true)
                {
                    // In RMC, "A" means an active fix. Any other status, including an empty one,
                    // clears the fix.
                    if (value == "A")
                    {
                        _bGpsFix = true;
                    }
                    else
                    {
                        _bGpsFix = false;
                    }
                }
                else
                {
                    // Outside NMEA mode the value must be "True" or "False". Anything else throws
                    // FormatException.
                    _bGpsFix = Convert.ToBoolean(value);
                }
            }
        }

        /// <summary>
        /// Property that determines the format of the data passed
        /// to the class for the latitude and formats the string
        /// into a format that can be used by the receiving application.
        /// </summary>
        public string Latitude
        {
            get { return _dLat.ToString("0.00000", CultureInfo.InvariantCulture); }
            set
            {
                // The previous value is saved before it is overwritten, so a derived course can
                // use the old position.
                _tmpPosition.Latitude = _dLat;
                _dLat = FormatCoordinates(value);
            }
        }

        /// <summary>
        /// Property that determines the format of the data passed
        /// to the class for the latitude hemisphere and formats
        /// </summary>
        public string LatitudeHemisphere
        {
            get { return _sLatHem; }
            set
            {
                _sLatHem = value;
                if (_bNmeaFormat == true)
                {
                    if (value == "S")
                    {
                        // This setter must run after Latitude. Negating an already negative value
                        // would flip it back north, but Latitude always stores a positive number
                        // first in NMEA mode.
                        _dLat = _dLat * -1;
                    }
                    else
                    {
                        // Abs keeps repeated calls with "N" from leaving a stale southern sign.
                        _dLat = System.Math.Abs(_dLat);
                    }
                }
            }
        }

        /// <summary>
        /// Property that returns the longitude to 5 decimal places.
        /// </summary>
        public string Longitude
        {
            get { return _dLon.ToString("0.00000", CultureInfo.InvariantCulture); }
            set
            {
                _tmpPosition.Longitude = _dLon;
                _dLon = FormatCoordinates(value);
            }
        }

        /// <summary>
        /// Property that returns the longitude hemisphere
        /// </summary>
        public string LongitudeHemisphere
        {
            get { return _sLonHem; }
            set
            {
                _sLonHem = value;
                if (_bNmeaFormat == true)
                {
                    // As with latitude, this relies on Longitude having just been set, so only one
                    // negation happens per sentence.
                    if (value == "W")
                    {
                        _dLon = _dLon * -1;
                    }
                    else
                    {
                        _dLon = System.Math.Abs(_dLon);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the speed in miles per hour
        /// </summary>
        public string Speed
        {
            get { return _dSpeed.ToString("0.00", CultureInfo.InvariantCulture); }
            set
            {
                // The derived course is only refreshed while the previous speed exceeds the
                // filter. Bearings computed from near-stationary jitter would be meaningless. The
                // check uses the old speed because the new one is assigned afterwards.
                if (_dSpeed > _dSpeedFilter)
                {
                    _prvPosition = _tmpPosition;
                    _dCalCourse = CalculateCourse();
                }
                _dSpeed = FormatSpeed(value);
            }
        }

        /// <summary>
        /// Course as reported by the GPS
        /// </summary>
        public string Course
        {
            get { return _dCourse.ToString("0.00", CultureInfo.InvariantCulture); }
            set
            {
                // A Course value that does not parse sets the course to -1, the "no course"
                // marker.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _dCourse) == false)
                    _dCourse = -1;
            }
        }

        /// <summary>
        /// Course calculated from past positions.
        /// </summary>
        public double DerivedCourse
        {
            get { return _dCalCourse; }
        }

        /// <summary>
        /// Returns the altitude
        /// </summary>
        public string Altitude
        {
            get { return _dAltitude.ToString(); }
            set { _dAltitude = FormatAltitude(value); }
        }

        /// <summary>
        /// Returns the ellipsoidal height to 2dp
        /// </summary>
        public string EllipsoidHeight
        {
            get { return _dEllipsoidHeight.ToString("0.00", CultureInfo.InvariantCulture); }
            // The altitude is first converted to default units, so this is not necessarily in
            // metres.
            set { _dEllipsoidHeight = (double)FormatAltitude(value); }
        }

        /// <summary>
        /// Sets and gets the speed filter threshold value. A default of 0.1 is set
        /// when this class is instantiated.
        /// </summary>
        public double SetSpeedFilter
        {
            get { return _dSpeedFilter; }
            set { _dSpeedFilter = value; }
        }

        /// <summary>
        /// Returns the HDOP
        /// </summary>
        public string HDOP
        {
            get { return _dHDOP.ToString(CultureInfo.InvariantCulture); }
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _dHDOP) == false)
                    _dHDOP = -1;
            }
        }

        /// <summary>
        /// Returns the VDOP
        /// </summary>
        public string VDOP
        {
            get { return _dVDOP.ToString(CultureInfo.InvariantCulture); }
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _dVDOP) == false)
                    _dVDOP = -1;
            }
        }

        /// <summary>
        /// Returns the speed in kilometers per hour for the metric system, otherwise in miles per hour
        /// </summary>
        public double GetSpeed(MeasurementSystem system)
        {
            // _dSpeed is stored in mph, so only the metric system needs a conversion.
            if (system == MeasurementSystem.Metric)
                return Conversion.SpeedMphToKph(_dSpeed);

            return _dSpeed;            
        }

        /// <summary>
        /// Returns the fix time
        /// </summary>
        public string FixTime
        {
            get { return _FixDateTime.ToString("HH:mm:ss"); }
            set
            {
                // Empty fields leave the previous time in place, because NMEA sends empty fields
                // when there is no fix.
                if (!string.IsNullOrEmpty(value))
                {
                    _FixDateTime = FormatTime(value);
                }
            }
        }

        
        /// <summary>
        /// Returns the date
        /// </summary>
        public string FixDate
        {
            get
            {
                return _FixDateTime.ToString("dd-MMM-yyyy");
            }
            
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _FixDateTime = FormatDate(value);
                }
            }
        }

        /// <summary>
        /// Returns the number of satellites being tracked.
        /// </summary>
        public string Satellites
        {
            get { return _iNoSatellites.ToString(); }
            set {
                // -1 marks a satellite count that could not be parsed.
                if (int.TryParse(value, out _iNoSatellites) == false)
                    _iNoSatellites = -1;
            }
        }

        /// <summary>
        /// Returns the fix quality of the GPS Position
        /// </summary>
        public string FixQuality
        {
            get { return _FixQuality.ToString(); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Enum.Parse accepts numeric strings such as the GGA quality digit. A value
                    // that is neither a defined name nor a number throws.
                    _FixQuality = (FIXQUALITY)System.Enum.Parse(typeof(FIXQUALITY), value);
                }
            }
        }

        /// <summary>
        /// Returns the flag that indicates that the data is not suitable for reading in
        /// its current form.
        /// </summary>
        public bool ReadFlag
        {
            get { return _ReadFlag; }
            set { _ReadFlag = value; }
        }

        public DateTime EntryDateTime
        {
            get { return _EntryDateTime; }
            set { _EntryDateTime = value; }
        }

        public DateTime FixDateTime
        {
            get { return _FixDateTime; }
            set { _FixDateTime = value; }
        }

        /// <summary>
        /// Each read writes the current lat, lon and altitude into _position, and always tags it
        /// with the WGS84 lon/lat projection.
        /// </summary>
        public Coordinates Position
        {
            get
            {
                _position.Latitude = _dLat;
                _position.Longitude = _dLon;
                _position.Altitude = _dAltitude;
                _position.Projection = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";

                return _position;
            }

            set
            {
                _dLat = value.Latitude;
                _dLon = value.Longitude;
                _dAltitude = value.Altitude;
            }
        }

        /// <summary>
        /// Clone the class
        /// </summary>
        /// <returns></returns>
        public GPSData Clone()
        {
            // The copy is shallow. Coordinates fields are copied by value only if Coordinates is a
            // value type.
            return (GPSData)MemberwiseClone();
        }

        #region Common data conversion methods
        /// <summary>
        /// Converts the latitude and longitude to a readable format eg.
        /// 5230.5900 becomes 52.509833 and 01322.4004 becomes 13.373340
        /// Formula used is:
        /// (5230.5900/100 = 52.305900)
        /// (52.305900-52 = .305900)
        /// (100*.305900 = 30.5900)
        /// (30.5900/60 = .509833333)
        /// (52+.509833333 = 52.509833333 degrees)
        /// </summary>
        /// <param name="sCoordinate"></param>
        /// <returns></returns>
        private double FormatCoordinates(string sCoordinate)
        {
            double dCoordinates = 0;
            int iWhole = 0;
            double dPartRemaining = 0;


            if (_bNmeaFormat == true)
            {
                // Input shorter than 4 characters cannot hold ddmm and is returned as 0.
                if (sCoordinate.Length < 4)
                {
                    return dCoordinates;
                }
                if (double.TryParse(sCoordinate, NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinates) == false)
                    return dCoordinates;
                // NMEA uses (d)ddmm.mmmm. The integer part of the value divided by 100 is the
                // degrees, and the remainder times 100 is the minutes.
                dCoordinates = dCoordinates / 100;
                iWhole = (int)dCoordinates;
                dPartRemaining = ((dCoordinates - iWhole) * 100) / 60;
                dCoordinates = iWhole + dPartRemaining;
            }
            else
            {
                // In non-NMEA mode the input is taken as decimal degrees. A failed parse yields 0.
                double.TryParse(sCoordinate, NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinates);
            }
            return dCoordinates;
        }

        private double FormatSpeed(string sSpeed)
        {
            double dSpeed = 0;

            if (double.TryParse(sSpeed, NumberStyles.Float, CultureInfo.InvariantCulture, out dSpeed) == false)
            {
                return dSpeed;
            }
            else
            {
                if (_bNmeaFormat == true)
                    dSpeed *= 1.15;

                return dSpeed;
            }
        }

        private Distance FormatAltitude(string sAltitude)
        {
            double dAlt = 0;

            // A value that does not parse gives 0, converted directly, without any unit conversion.
            if (double.TryParse(sAltitude, NumberStyles.Float, CultureInfo.InvariantCulture, out dAlt) == false)
                return dAlt;

            return new Distance(dAlt, DistanceUnits.Meter).Convert(Distance.DefaultUnits);
        }


        private DateTime FormatTime(string sTime)
        {
            // The existing date is kept, so a time update does not reset the day.
            DateTime dtTime = _FixDateTime;
            if (_bNmeaFormat)
            {
                int iHours = 0;
                int iMinutes = 0;
                int iSeconds = 0;

                if (sTime.Length < 6)
                {
                    return dtTime;
                }
                try
                {
                    iHours = Convert.ToInt32(sTime.Substring(0, 2));
                    iMinutes = Convert.ToInt32(sTime.Substring(2, 2));
                    iSeconds = Convert.ToInt32(sTime.Substring(4, 2));

                    // Fractional seconds such as "123519.00" are dropped. Out-of-range fields
                    // throw inside the try and keep the old value.
                    dtTime = new DateTime(_FixDateTime.Year, _FixDateTime.Month, _FixDateTime.Day, iHours, iMinutes, iSeconds);
                }
                catch (Exception)
                {
                    return dtTime;
                }
            }
            else if (DateTime.TryParse(sTime, out DateTime parsedTime))
            {
                dtTime = parsedTime;
            }
            return dtTime;
        }

        private DateTime FormatDate(string sDate)
        {
            DateTime dtDateTime = _FixDateTime;
            if (_bNmeaFormat == true)
            {
                int iDay = 0;
                int iMonth = 0;
                int iYear = 0;

                if (sDate.Length < 6)
                {
                    return dtDateTime;
                }
                iDay = Convert.ToInt32(sDate.Substring(0, 2));
                iMonth = Convert.ToInt32(sDate.Substring(2, 2));
                // The two-digit NMEA year is assumed to be in the 2000s.
                iYear = Convert.ToInt32("20" + sDate.Substring(4, 2));

                // Conversions outside a try mean that malformed digits or an invalid day or month
                // throw to the caller.
                dtDateTime = new DateTime(iYear, iMonth, iDay, _FixDateTime.Hour, _FixDateTime.Minute, _FixDateTime.Second);
            }
            else if (DateTime.TryParse(sDate, out DateTime parsedDate))
            {
                dtDateTime = parsedDate;
            }
            return dtDateTime;
        }


        /// <summary>
        /// Calculate the course from the previous to the current postion.
        /// </summary>
        /// <returns></returns>
        private double CalculateCourse()
        {
            // -1 is returned when there is no previous position yet.
            double crs = -1; //used to report when the course is not reported

            if (!_prvPosition.IsNull)
                crs = GeoUtils.GetHeading(_prvPosition, Position);

            return crs;
        }

        /// <summary>
        /// Calculate the speed over the ground from past postions.
        /// </summary>
        /// <returns></returns>
        private double CalulateSpeed()
        {
            return 0;
        }
        #endregion


    }
}
