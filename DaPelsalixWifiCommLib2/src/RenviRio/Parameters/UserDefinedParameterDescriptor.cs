using System.Collections.Generic;

namespace RenviRio.Parameters
{
    /// <summary>
    /// The layout of a parameter whose value is a byte array of named members.
    /// </summary>
    public class UserDefinedParameterDescriptor
    {
        /// <summary>
        /// Length of the whole value in bytes.
        /// </summary>
        public int NumberOfBytes { get; set; }

        /// <summary>
        /// The members, each with its offset in the array.
        /// </summary>
        public List<UserDefinedMemberDescriptor> MemberDescriptions { get; set; }
    }
}
