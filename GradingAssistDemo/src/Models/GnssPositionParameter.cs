/*
 * Holds one GNSS position report as a parameter and converts it to and from a fixed 42-byte
 * layout. Update decodes incoming bytes into a GnssPositionInfo, skipping input that matches the
 * current encoding or has the wrong length. It then assigns the result through Value, whose setter
 * stores it under a lock and raises ValueUpdated with the descriptor id. GetBytes encodes the
 * stored value in the same field order, so a decoded report re-encodes to the same bytes.
 */
using DrataNix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GradingAssistDemo.Models
{
    public class GnssPositionParameter : ControllerParameter
    {
        private GnssPositionInfo _value;
        /// <summary>
        /// Guards reads and writes of _value through the Value property.
        /// </summary>
        private readonly object _lock = new object();
        #region Constructors


        public GnssPositionParameter(ControllerParameterDescriptor descriptor) : base(descriptor)
        {
            //descriptor required
        }

        #endregion
        #region Events

        public event EventHandler<GenericEventArgs<uint>> ValueUpdated;

        #endregion


        #region Parameters

        public override object Value
        {
            get
            {
                lock (_lock)
                {
                    return _value;
                }
            }
            set
            {
                // Only a GnssPositionInfo is accepted; any other object, including null, throws
                // ArgumentException.
                if (value is GnssPositionInfo updatedValue)
                {
                    lock (_lock)
                    {
                        _value = updatedValue;
                    }
                    // Raised after the lock is released, so handlers can read Value without
                    // waiting on it.
                    EventsHelper.Fire(ValueUpdated, this, new GenericEventArgs<uint>(Descriptor.Id));
                }
                else
                {
                    throw new ArgumentException("unexpected type for value setter, expected string");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Allows the parameter to process the passed monitoring data from the device.
        /// </summary>
        /// <param name="bytes">The monitoring data from the device.</param>
        public override void Update(byte[] bytes)
        {
            GnssPositionInfo info = null;
            byte[] previousBytes = null;

            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            // GetBytes returns null before the first value is stored, so the first valid report is
            // always applied.
            previousBytes = GetBytes();

            if (previousBytes != null && bytes.SequenceEqual(previousBytes))
            {
                //no change
                return;
            }

            // The layout is 2 + 4 + 8 + 8 + 8 + 4 × 1 + 2 × 2 + 4 = 42 bytes. Any other length is
            // ignored without an error and without firing ValueUpdated.
            if (sizeof(ushort) + sizeof(uint) + sizeof(long) + sizeof(long)
                + sizeof(long) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(ushort) * 2
                + sizeof(int) != bytes.Length)
                return;

            info = new GnssPositionInfo();

            // Offsets follow from those sizes: date at 0, time at 2, latitude at 6, longitude at
            // 14, altitude at 22, four single bytes at 30 to 33, HDOP at 34, PDOP at 36 and
            // geoidal separation at 38. BitConverter uses the host byte order both here and in
            // GetBytes.
            info.PositionDate = BitConverter.ToUInt16(bytes, 0);
            info.PositionTime = BitConverter.ToUInt32(bytes, 2);
            info.Latitude = BitConverter.ToInt64(bytes, 6);
            info.Longitude = BitConverter.ToInt64(bytes, 14);
            info.Altitude = BitConverter.ToInt64(bytes, 22);
            info.TypeOfSystem = bytes[30];
            info.Method = bytes[31];
            info.Integrity = bytes[32];
            info.NumberOfSVs = bytes[33];
            info.Hdop = BitConverter.ToUInt16(bytes, 34);
            info.Pdop = BitConverter.ToUInt16(bytes, 36);
            info.GeoidalSeparation = BitConverter.ToInt32(bytes, 38);

            // The setter fires ValueUpdated.
            Value = info;
        }

        public override void SetValue(byte[] bytes)
        {
            // Marks the value as set by the app, so ParsingEngine skips read responses for it
            // until a set response clears the flag.
            SetPending = true;
            Update(bytes);
        }

        /// <summary>
        /// Gets the bytes representation of the parameter for transmittal to the device.
        /// </summary>
        /// <returns>The array of bytes representing the value of the parameter of the device.</returns>
        public override byte[] GetBytes()
        {
            if (_value == null)
            {
                return null;
            }

            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(_value.PositionDate));
            bytes.AddRange(BitConverter.GetBytes(_value.PositionTime));
            bytes.AddRange(BitConverter.GetBytes(_value.Latitude));
            bytes.AddRange(BitConverter.GetBytes(_value.Longitude));
            bytes.AddRange(BitConverter.GetBytes(_value.Altitude));
            bytes.Add(_value.TypeOfSystem);
            bytes.Add(_value.Method);
            bytes.Add(_value.Integrity);
            bytes.Add(_value.NumberOfSVs);
            bytes.AddRange(BitConverter.GetBytes(_value.Hdop));
            bytes.AddRange(BitConverter.GetBytes(_value.Pdop));
            bytes.AddRange(BitConverter.GetBytes(_value.GeoidalSeparation));

            return bytes.ToArray();
        }

        #endregion
    }
}
