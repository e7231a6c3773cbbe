using System;

namespace DrataNix
{
    /// <summary>
    /// An integer parameter held as a decimal and sent as its descriptor's Size little-endian
    /// bytes, signed or not. Value is null until the first value arrives or is set.
    /// </summary>
    public class NumericParameter : ControllerParameter
    {
        private readonly object _lock = new object();
        private decimal? _value;

        /// <summary>
        /// Creates a parameter for a numeric descriptor.
        /// </summary>
        public NumericParameter(NumericParameterDescriptor descriptor) : base(descriptor)
        {
        }

        /// <summary>
        /// Raised with the descriptor id when the value changes.
        /// </summary>
        public event EventHandler<GenericEventArgs<uint>> ValueUpdated;

        private NumericParameterDescriptor NumericDescriptor
        {
            get { return (NumericParameterDescriptor)Descriptor; }
        }

        /// <summary>
        /// The value as a boxed decimal, or null.
        /// </summary>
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
                Store(Convert.ToDecimal(value));
            }
        }

        /// <summary>
        /// Sets the value locally, to be sent to the controller.
        /// </summary>
        public void SetValue(decimal value)
        {
            SetPending = true;
            Store(value);
        }

        /// <summary>
        /// Sets the value from wire bytes, to be sent to the controller.
        /// </summary>
        public override void SetValue(byte[] bytes)
        {
            SetPending = true;
            Update(bytes);
        }

        /// <summary>
        /// Decodes Size little-endian bytes; a block of another length is ignored.
        /// </summary>
        public override void Update(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }
            int size = NumericDescriptor.Size;
            if (bytes.Length != size)
            {
                return;
            }

            ulong raw = 0;
            for (int i = 0; i < size; i++)
            {
                raw |= (ulong)bytes[i] << (8 * i);
            }
            if (NumericDescriptor.Signed)
            {
                if (size < 8 && (bytes[size - 1] & 0x80) != 0)
                {
                    raw |= ulong.MaxValue << (8 * size);
                }
                Store((long)raw);
            }
            else
            {
                Store(raw);
            }
        }

        /// <summary>
        /// Encodes the value (0 when none) as Size little-endian bytes.
        /// </summary>
        public override byte[] GetBytes()
        {
            decimal value;
            lock (_lock)
            {
                value = _value ?? 0;
            }
            ulong raw = NumericDescriptor.Signed ? (ulong)(long)value : (ulong)value;
            byte[] bytes = new byte[NumericDescriptor.Size];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(raw >> (8 * i));
            }
            return bytes;
        }

        private void Store(decimal value)
        {
            lock (_lock)
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
            }
            ValueUpdated.Fire(this, new GenericEventArgs<uint>(Descriptor.Id));
        }
    }
}
