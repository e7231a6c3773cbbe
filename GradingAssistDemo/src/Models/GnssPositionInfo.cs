/*
 * Exposes a GNSS position fix, read from a GnssPositionParameter's value as a packed
 * GnssPositionInfo record, as converted properties: date and time, latitude, longitude, elevation,
 * system, method, integrity, satellite count and dilution figures. Until the parameter holds a
 * value, a default record of zeros, Undefined enums and raw dilution 100 is read. Every getter
 * reads the current record again, and each ValueUpdated raises change notification only for
 * Elevation before raising ParametersUpdated.
 */
using System;
using System.Runtime.InteropServices;
using DrataNix;

namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Explicit offsets with Pack = 1 lay the fields back to back with no padding: the three longs
    /// start at bytes 6, 14 and 22, and the record ends at byte 42 after the int at 38.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class GnssPositionInfo
    {
        [FieldOffset(0)]
        public ushort PositionDate;
        [FieldOffset(2)]
        public uint PositionTime;
        [FieldOffset(6)]
        public long Latitude;
        [FieldOffset(14)]
        public long Longitude;
        [FieldOffset(22)]
        public long Altitude;
        [FieldOffset(30)]
        public byte TypeOfSystem;
        [FieldOffset(31)]
        public byte Method;
        [FieldOffset(32)]
        public byte Integrity;
        [FieldOffset(33)]
        public byte NumberOfSVs;
        [FieldOffset(34)]
        public ushort Hdop;
        [FieldOffset(36)]
        public ushort Pdop;
        [FieldOffset(38)]
        public int GeoidalSeparation;
    }

    public class GnssPositionInfoParameters : ParameterContainer, IGnssPositionInfoParameters, IParameterUpdated
    {
        public event EventHandler ParametersUpdated;

        private GnssPositionParameter _parameter;

        private GnssPositionInfo emptyInfo = new GnssPositionInfo()
        {
            PositionDate = 0,
            PositionTime = 0,
            Latitude = 0,
            Longitude = 0,
            Altitude = 0,
            TypeOfSystem = (byte)GnssTypeOfSystem.Undefined,
            Method = (byte)GnssMethod.Undefined,
            Integrity = (byte)GnssIntegrity.Undefined,
            NumberOfSVs = 0,
            Hdop = 100,
            Pdop = 100,
            GeoidalSeparation = 0
        };

        private GnssPositionInfo Info
        {
            get
            {
                if (_parameter.Value != null)
                    return (GnssPositionInfo)_parameter.Value;
                else
                    return emptyInfo;
            }
        }

        public DateTime PositionDateTime
        {
            get {
                DateTime positionDateTime;
                try
                {
                    // PositionDate counts days from the epoch built here and PositionTime counts
                    // 0.0001 s steps into that day; date 1 with time 36000000 gives the day after
                    // the epoch at 01:00.
                    var epoch = new DateTime(1970, 1, 1);
                    epoch = epoch.AddDays(Info.PositionDate);
                    positionDateTime = epoch.AddSeconds(Info.PositionTime * 0.0001);
                }
                catch (Exception)
                {
                    // A result outside DateTime's range throws, and the default DateTime is
                    // returned instead.
                    positionDateTime = new DateTime();
                }
                return positionDateTime;
            }
            set
            {
            }
        }

        public double Latitude
        {
            get { return (Info.Latitude * 0.0000000000000001); }  // to deg
            set
            {
            }
        }

        public double Longitude
        {
            get { return (Info.Longitude * 0.0000000000000001); }  // to deg
            set
            {
            }
        }

        public double Elevation
        {
            // Altitude counts 0.000001 steps and GeoidalSeparation 0.01 steps, and the separation
            // is subtracted: raw 100000000 and 2500 give 100 - 25 = 75.
            get { return (Info.Altitude * 0.000001 - Info.GeoidalSeparation * 0.01); }
            set
            {
            }
        }

        public GnssTypeOfSystem TypeOfSystem
        {
            get
            {
                // Raw bytes at or above Undefined's value map to Undefined, the same as in Method
                // and Integrity below.
                return (Info.TypeOfSystem < (byte)GnssTypeOfSystem.Undefined
                    ? (GnssTypeOfSystem)Info.TypeOfSystem : GnssTypeOfSystem.Undefined);
            }
            set
            {
            }
        }

        public GnssMethod Method
        {
            get
            {
                return (Info.Method < (byte)GnssMethod.Undefined
                    ? (GnssMethod)Info.Method : GnssMethod.Undefined);
            }
            set
            {
            }
        }

        public GnssIntegrity Integrity
        {
            get
            {
                return (Info.Integrity < (byte)GnssIntegrity.Undefined
                    ? (GnssIntegrity)Info.Integrity : GnssIntegrity.Undefined);
            }
            set
            {
            }
        }

        public byte NumberOfSVs
        {
            get { return Info.NumberOfSVs; }
            set
            {
            }
        }

        public float Hdop
        {
            // Raw dilution counts 0.01 steps, so the default raw 100 reads as 1.0.
            get { return (Info.Hdop * 0.01f); }
            set
            {
            }
        }

        public float Pdop
        {
            get { return (Info.Pdop * 0.01f); }
            set
            {
            }
        }

        public GnssPositionInfoParameters(IFormsDevice device, GnssPositionParameter parameter) : base(device)
        {
            _parameter = parameter;
            Parameters.Add(_parameter);
            _parameter.ValueUpdated += OnValueUpdated;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.GnssPositionInfo;

            RequestUpdate = true;
        }
        private void OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            FirePropertyChangedEvent("Elevation");

            if (ParametersUpdated != null)
                ParametersUpdated(sender, e);
        }

        /// <summary>
        /// Sets the same RequestUpdate flag that the constructor sets.
        /// </summary>
        public void RequestGnssData()
        {
            RequestUpdate = true;
        }
    }
}
