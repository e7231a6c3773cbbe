namespace DrataNix
{
    /// <summary>
    /// Builds a SetParameter request: the payload holds, per parameter, u16 id (little-endian),
    /// u8 value length and the value bytes (ControllerParameter.GetBytes). The controller answers
    /// with a SetParameterResult packet whose payload holds, per parameter, u16 id and u8 result
    /// code (ParameterResultCode) (see ParameterSetParser).
    /// </summary>
    public class ParameterSetFormatter
    {
        /// <summary>
        /// The packet being built.
        /// </summary>
        public Packet Packet { get; private set; }

        /// <summary>
        /// Creates the packet and starts a request for the controller at address.
        /// </summary>
        public void CreatePacket(byte address)
        {
            Packet = new Packet(PacketType.SetParameter);
            Packet.SourceAddress = address;
            Packet.InitializeHeader();
        }

        /// <summary>
        /// Adds the parameter's id and value.
        /// </summary>
        public void Add(ControllerParameter parameter)
        {
            uint id = parameter.Descriptor.Id;
            byte[] value = parameter.GetBytes() ?? new byte[0];
            Packet.Append((byte)id);
            Packet.Append((byte)(id >> 8));
            Packet.Append((byte)value.Length);
            foreach (byte b in value)
            {
                Packet.Append(b);
            }
        }

        /// <summary>
        /// Writes the length and appends the CRC.
        /// </summary>
        public void CompletePacket()
        {
            Packet.UpdateLength();
            byte[] buffer = Packet.GetCompletePortion().Array;
            Packet.Append(Crc32.calculate_crc32(0xFFFFFFFF, ref buffer, 0, Packet.GetCompletePortion().Count));
        }
    }
}
