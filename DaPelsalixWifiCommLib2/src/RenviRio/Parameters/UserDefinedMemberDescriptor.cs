namespace RenviRio.Parameters
{
    /// <summary>
    /// One member of a user-defined byte array.
    /// </summary>
    public class UserDefinedMemberDescriptor
    {
        /// <summary>
        /// Offset of the member's first byte in the array.
        /// </summary>
        public int ByteIndex { get; set; }

        /// <summary>
        /// What the member is and its type.
        /// </summary>
        public ParameterDescriptor Description { get; set; }
    }
}
