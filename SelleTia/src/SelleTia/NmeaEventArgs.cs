/*
 * Read-only event payload passing one GPSData reading, which may be null, to OnNmeaData
 * subscribers.
 */
using System;

namespace SelleTia
{
    public class NmeaEventArgs : EventArgs
    {
        private GPSData _GpsData;

        public NmeaEventArgs(GPSData gpsData)
        {
            _GpsData = gpsData;
        }

        public GPSData GpsData
        {
            get { return _GpsData; }
        }
    }
}
