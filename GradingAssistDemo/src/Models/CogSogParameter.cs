/*
 * Holds the controller's course and speed record as a CogSogInfo and converts it to and from its
 * five-byte payload. Update decodes the reference byte and two ushorts and assigns Value, whose
 * setter swaps the stored object under a lock and raises ValueUpdated with the descriptor id.
 * GetBytes re-encodes the stored record so that Update can drop a repeated payload. The descriptor
 * creates instances through CreateStoreInstance and reports no validation result for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrataNix;

namespace GradingAssistDemo.Models
{
    public class CogSogParameter : ControllerParameter
    {
        private CogSogInfo _value;

        private readonly object _lock = new object();

        public CogSogParameter(ControllerParameterDescriptor descriptor) : base(descriptor) { }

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
                // Null and any object other than CogSogInfo both fall through to the throw, so the
                // stored record stays as it was.
                var posValue = value as CogSogInfo;
                if (posValue != null)
                {
                    lock (_lock)
                    {
                        _value = posValue;
                    }
                    ValueUpdated.Fire(this, new GenericEventArgs<uint>(Descriptor.Id));
                }
                else
                    throw new ArgumentException("unexpected type for value setter, expected string");
            }
        }

        public event EventHandler<GenericEventArgs<uint>> ValueUpdated;

        /// <summary>
        /// Only a 5-byte payload that differs from the current value is applied; other payloads are
        /// dropped silently, but null throws.
        /// </summary>
        public override void Update(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            var byteString = GetBytes();
            if (byteString != null && bytes.SequenceEqual(byteString))
                return;
            if (5 != bytes.Length)
                return;
            // For example, 02 18 7B FA 00 on a little-endian device gives CogReference 2, COG
            // 31512 and SOG 250.
            var val = new CogSogInfo
            {
                CogReference = bytes[0],
                COG = BitConverter.ToUInt16(bytes, 1),
                SOG = BitConverter.ToUInt16(bytes, 3)
            };
            // The Value setter raises ValueUpdated.
            Value = val;
        }

        public override void SetValue(byte[] bytes)
        {
            SetPending = true;
            // Runs the same checks as Update, so a payload that is dropped still leaves SetPending
            // true.
            Update(bytes);
        }

        /// <summary>
        /// Returns null before the first value, which makes Update's equality check skip and apply
        /// any 5-byte payload.
        /// </summary>
        public override byte[] GetBytes()
        {
            if (_value == null)
                return null;

            // The reference byte goes first, matching the offset 0 that Update reads it from.
            var list = new List<byte>
            {
                _value.CogReference
            };

            // Byte order follows BitConverter, so it matches Update only on the same endianness.
            list.AddRange(BitConverter.GetBytes(_value.COG));
            list.AddRange(BitConverter.GetBytes(_value.SOG));

            return list.ToArray();
        }
    }

    public class CogSogParameterDescriptor : ControllerParameterDescriptor
    {
        public CogSogParameterDescriptor(uint id, string name) : base(ParameterType.RawDataParam, id, name) {}

        public string Validate(CogSogParameter parameter)
        {
            // Returns null for every CogSogParameter; no range check is made on the record.
            return null;
        }

        public override string Validate(ControllerParameter parameter)
        {
            if (parameter is CogSogParameter)
                return Validate((CogSogParameter)parameter);

            // Null and any other parameter type reach this throw.
            throw new ArgumentException("Incorrect parameter type for validation.");
        }

        public override string Validate()
        {
            return null;
        }

        public override ControllerParameter CreateStoreInstance()
        {
            // The new parameter starts with no value, so its Value is null until the first payload
            // arrives.
            return new CogSogParameter(this);
        }
    }
}
