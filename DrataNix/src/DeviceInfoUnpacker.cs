/*
 * Reads device-information fields out of a DeviceInfoResponse payload at fixed byte offsets. The
 * part number, version and serial number getters first check for a non-null packet of the response
 * type. The hardware revision and device name getters read only when the payload is at least
 * RevisionBLength (60) bytes, and return null otherwise, so callers can tell a shorter response
 * from a full one.
 */
using System;
using System.Text;

namespace DrataNix
{
    public class DeviceInfoUnpacker
    {
        #region Fields and Properties
        /// <summary>
        /// Layout: bytes 0–3 are the part number, 4–7 the version, 8–39 the serial number, 40–43
        /// the hardware revision and 44–59 the device name. RevisionALength (40) is the payload
        /// size ending after the serial number, and RevisionBLength (60) the size ending after the
        /// device name.
        /// </summary>
        public const int SoftwarePartNumberOffset = 0;
        public const int SoftwareVersionOffset    = 4;
        public const int SerialNumberOffset       = 8;
        public const int SerialNumberLength       = 32;
        public const int HardwareRevisionOffset   = 40;
        public const int HardwareRevisionLength   = 4;
        public const int RevisionALength          = 40;
        public const int DeviceNameOffset         = 44;
        public const int DeviceNameLength         = 16;
        public const int RevisionBLength          = 60;

        #endregion

        public static UInt32 GetSoftwarePartNumber(Packet packet)
        {
            ConfirmPacketType(packet);
            ArraySegment<Byte> data = packet.GetPayload();
            // BitConverter uses the host byte order, so the value is read little-endian on common
            // platforms.
            return BitConverter.ToUInt32(data.Array, data.Offset + SoftwarePartNumberOffset);
        }

        public static UInt32 GetSoftwareVersion(Packet packet)
        {
            ConfirmPacketType(packet);
            ArraySegment<Byte> data = packet.GetPayload();
            return BitConverter.ToUInt32(data.Array, data.Offset + SoftwareVersionOffset);
        }

        public static String GetSerialNumber(Packet packet)
        {
            ConfirmPacketType(packet);
            ArraySegment<Byte> data = packet.GetPayload();
            // The length is clipped to what remains after offset 8, so a 20-byte payload yields a
            // 12-byte serial number. Any zero bytes inside the field are kept in the string.
            return Encoding.UTF8.GetString(data.Array, data.Offset + SerialNumberOffset, Math.Min(data.Count - SerialNumberOffset, SerialNumberLength));
        }

        public static UInt32? GetHardwareRevision(Packet packet)
        {
            if (packet.PayloadSize >= RevisionBLength)
            {
                ArraySegment<Byte> data = packet.GetPayload();
                return BitConverter.ToUInt32(data.Array, data.Offset + HardwareRevisionOffset);
            }
            return null;
            
        }

        public static Byte[] GetDeviceName(Packet packet)
        {
            if (packet.PayloadSize >= RevisionBLength)
            {
                ArraySegment<Byte> data = packet.GetPayload();
                Byte[] name = new Byte[DeviceNameLength];
                Array.Copy(data.Array, data.Offset + DeviceNameOffset, name, 0, DeviceNameLength);
                return name;
            }
            return null;
        }

        private static void ConfirmPacketType(Packet packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");
            if (packet.Type != PacketType.DeviceInfoResponse) throw new ArgumentException("Unexpected packet type found in the validation");
        }

    }
}
