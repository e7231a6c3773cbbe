using System;

namespace DrataNix
{
    /// <summary>
    /// Describes an integer parameter of 1 to 8 little-endian bytes, signed or not.
    /// </summary>
    public class NumericParameterDescriptor : ControllerParameterDescriptor
    {
        /// <summary>
        /// Creates a descriptor for a value of size bytes.
        /// </summary>
        public NumericParameterDescriptor(ParameterType type, uint id, string name, bool signed, int size) : base(type, id, name)
        {
            Signed = signed;
            Size = size;
        }

        /// <summary>
        /// True when the value is two's complement signed.
        /// </summary>
        public bool Signed { get; private set; }

        /// <summary>
        /// The number of value bytes.
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Returns null for a numeric parameter.
        /// </summary>
        public override string Validate(ControllerParameter parameter)
        {
            if (parameter is NumericParameter)
            {
                return null;
            }
            throw new ArgumentException("Incorrect parameter type for validation.");
        }

        /// <summary>
        /// Returns null when the size is 1 to 8, otherwise a message.
        /// </summary>
        public override string Validate()
        {
            return Size >= 1 && Size <= 8 ? null : "Size must be 1 to 8 bytes.";
        }

        /// <summary>
        /// Creates a NumericParameter for this descriptor.
        /// </summary>
        public override ControllerParameter CreateStoreInstance()
        {
            return new NumericParameter(this);
        }
    }
}
