/*
 * Event payload holding a GPSData, plus an empty exception type.
 */
using System;

namespace SelleTia
{
    public class GpsDataEventArgs : EventArgs
    {
        public GPSData GpsData;
    }

    public class NmeaDataContinuityException : Exception
    {
    }
}
