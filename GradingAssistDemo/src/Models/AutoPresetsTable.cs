/*
 * Converts a four-byte controller payload to a minimum/maximum preset pair and back.
 * AutoPresetsTableParameter keeps the current table under a lock. Update decodes incoming bytes
 * and assigns Value, whose setter stores the table and raises ValueUpdated with the descriptor id.
 * GetBytes re-encodes the stored table so that Update can drop repeats. The descriptor builds
 * parameters through CreateStoreInstance and lets every table pass validation.
 */
using DrataNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Wire layout is four bytes: minimum at offset 0, maximum at offset 2, each a ushort.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class AutoPresetsTable
    {
        [FieldOffset(0)]
        public ushort Preset0Min;
        [FieldOffset(2)]
        public ushort Preset0Max;
    }

    public class AutoPresetsTableParameter : ControllerParameter
    {
        /// <summary>
        /// Stays null until the first Update or SetValue, and while it is null GetBytes returns
        /// null.
        /// </summary>
        private AutoPresetsTable _value;

        private readonly object _lock = new object();

        public AutoPresetsTableParameter(ControllerParameterDescriptor descriptor) : base(descriptor) { }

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
                // The as cast yields null both for null and for any other type, so either one
                // reaches the throw below and the stored table is left unchanged.
                var posValue = value as AutoPresetsTable;
                if (posValue != null)
                {
                    lock (_lock)
                    {
                        _value = posValue;
                    }
                    ValueUpdated.Fire(this, new GenericEventArgs<uint>(Descriptor.Id));
                }
                else
                    throw new ArgumentException("unexpected type for value setter, expected string");            }
        }

        public event EventHandler<GenericEventArgs<uint>> ValueUpdated;

        /// <summary>
        /// Ignores input identical to the current bytes and any input not exactly 4 bytes long,
        /// without error. For example, bytes FA 00 58 02 give Min 250 and Max 600 on a
        /// little-endian device.
        /// </summary>
        public override void Update(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            var byteString = GetBytes();
            // Before any value exists GetBytes returns null, so the first four-byte payload is
            // always applied.
            if (byteString != null && bytes.SequenceEqual(byteString))
                return;
            if (4 != bytes.Length)
                return;
            var val = new AutoPresetsTable
            {
                Preset0Min = BitConverter.ToUInt16(bytes, 0),
                Preset0Max = BitConverter.ToUInt16(bytes, 2)
            };
            // A new table object is built for each payload, so objects handed out earlier through
            // Value are not changed by later updates.
            Value = val;
        }

        public void SetValue(AutoPresetsTable info)
        {
            // SetPending is set before the null check, so it stays true even when this throws.
            SetPending = true;
            if (info == null)
                throw new ArgumentNullException("info");
            // The caller's object itself is stored, not a copy, so later writes to info show
            // through Value without a new ValueUpdated event.
            Value = info;
        }

        public override void SetValue(byte[] bytes)
        {
            SetPending = true;
            // Goes through Update, so a payload of the wrong length is dropped while SetPending
            // stays true.
            Update(bytes);
        }

        /// <summary>
        /// BitConverter uses the device byte order, which is little-endian on Android hardware.
        /// </summary>
        public override byte[] GetBytes()
        {
            if (_value == null)
                return null;

            var list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(_value.Preset0Min));
            list.AddRange(BitConverter.GetBytes(_value.Preset0Max));
            return list.ToArray();
        }
    }

    public class AutoPresetsTableParameterDescriptor : ControllerParameterDescriptor
    {
        public AutoPresetsTableParameterDescriptor(uint id, string name) : base(ParameterType.RawDataParam, id, name) {}

        public string Validate(AutoPresetsTableParameter parameter)
        {
            // Returns null for every table, so this descriptor sets no bounds; the min/max rule is
            // applied in SetMinMax of AutoPresetsTableParameters.
            return null;
        }

        public override string Validate(ControllerParameter parameter)
        {
            if (parameter is AutoPresetsTableParameter)
                return Validate((AutoPresetsTableParameter)parameter);

            throw new ArgumentException("Incorrect parameter type for validation.");
        }

        public override string Validate()
        {
            return null;
        }

        public override ControllerParameter CreateStoreInstance()
        {
            return new AutoPresetsTableParameter(this);
        }
    }
}
