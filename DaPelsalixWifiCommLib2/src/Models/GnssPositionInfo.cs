/*
 * Wraps a raw GnssPositionData record and exposes its fixed-point fields as scaled numbers, a
 * DateTime and range-checked enums. Every getter reads Data when called, so replacing Data changes
 * all results.
 */
using DaPelsalixWifiCommLib2.Parameters;
using System;

namespace DaPelsalixWifiCommLib2.Models
{
    public class GnssPositionInfo
    {
        public GnssPositionInfo(GnssPositionData data)
        {
            Data = data;
        }

        public GnssPositionData Data { get; set; }

        /// <summary>
        /// Counts PositionDate days and PositionTime units of 0.1 ms from 1970-01-01, so date 1 and
        /// time 10000 give 1970-01-02 00:00:01. Any exception, such as null Data, yields default
        /// DateTime.
        /// </summary>
        public DateTime PositionDateTime
        {
            get
            {
                try
                {
                    DateTime dateTime = new DateTime(1970, 01, 01);
                    dateTime = dateTime.AddDays(Data.PositionDate);
                    return dateTime.AddSeconds(Data.PositionTime * 0.0001);
                }
                catch (Exception)
                {
                    return new DateTime();
                }
            }
        }

        public double Latitude => Data.Latitude * 1E-16;

        public double Longitude => Data.Longitude * 1E-16;

        /// <summary>
        /// Altitude is in millionths and the separation in hundredths, so 100000000 and 2000 give
        /// 100 - 20 = 80.
        /// </summary>
        public double Elevation => (Data.Altitude * 1E-6) - (Data.GeoidalSeparation * 0.01);

        /// <summary>
        /// Raw bytes at or above Undefined's value, e.g. 7, map to Undefined instead of an unnamed
        /// enum value.
        /// </summary>
        public GnssTypeOfSystem TypeOfSystem => Data.TypeOfSystem < (byte)GnssTypeOfSystem.Undefined ? (GnssTypeOfSystem)Data.TypeOfSystem : GnssTypeOfSystem.Undefined;

        public GnssMethod Method => Data.Method < (byte)GnssMethod.Undefined ? (GnssMethod)Data.Method : GnssMethod.Undefined;

        public GnssIntegrity Integrity => Data.Integrity < (byte)GnssIntegrity.Undefined ? (GnssIntegrity)Data.Integrity : GnssIntegrity.Undefined;

        public byte NumberOfSVs => Data.NumberOfSVs;

        public float Hdop 
        { 
            // Stored in hundredths, so raw 150 reads as 1.5.
            get => Data.Hdop * 0.01f;
            set => _ = value;
        }

        public float Pdop 
        { 
            get => Data.Pdop * 0.01f;
            set => _ = value;
        }
    }
}
