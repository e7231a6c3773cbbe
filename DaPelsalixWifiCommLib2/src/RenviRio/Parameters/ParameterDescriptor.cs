using System;

namespace RenviRio.Parameters
{
    /// <summary>
    /// Describes one parameter, or one member of a user-defined byte array.
    /// </summary>
    public class ParameterDescriptor
    {
        /// <summary>
        /// The parameter's id and controller.
        /// </summary>
        public ParameterId ParameterId { get; set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether the value is a number or a user-defined byte array.
        /// </summary>
        public ParameterType ParameterType { get; set; }

        /// <summary>
        /// The .NET type of the value, such as uint or byte[].
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// The layout of the bytes when ParameterType is UserDefinedByteArray; otherwise null.
        /// </summary>
        public UserDefinedParameterDescriptor ByteArrayDescriptor { get; set; }
    }
}
