using System.Collections.Generic;

namespace DrataNix
{
    /// <summary>
    /// Builds a ReadParameter request: the payload lists the ids to read, each a u16
    /// little-endian. The controller answers with a ReadParameterResult packet whose payload holds,
    /// per parameter, u16 id, u8 result code (ParameterResultCode), u8 value length and the value
    /// bytes (see ParameterReadParser).
    /// </summary>
    public class ParameterReadFormatter
    {
        private readonly List<uint> _ids = new List<uint>();

        /// <summary>
        /// The packet being built.
        /// </summary>
        public Packet Packet { get; private set; }

        /// <summary>
        /// Creates the packet and starts a request for the controller at address.
        /// </summary>
        public void CreatePacket(byte address)
        {
            Packet = new Packet(PacketType.ReadParameter);
            Initialize(address);
        }

        /// <summary>
        /// Empties the packet and starts a new request for the controller at address.
        /// </summary>
        public void Initialize(byte address)
        {
            _ids.Clear();
            Packet.Reset(PacketType.ReadParameter);
            Packet.SourceAddress = address;
            Packet.InitializeHeader();
        }

        /// <summary>
        /// Lists the parameter's id; when unique is true an id already listed is not listed again.
        /// </summary>
        public void Add(ControllerParameter parameter, bool unique)
        {
            uint id = parameter.Descriptor.Id;
            if (unique && _ids.Contains(id))
            {
                return;
            }
            _ids.Add(id);
            Packet.Append((byte)id);
            Packet.Append((byte)(id >> 8));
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
