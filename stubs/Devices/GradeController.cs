// Stand-in for the grade controller that WifiService talks to over Wi-Fi (pref_UseAlrenoHw false):
// the DrataNix packet protocol on TCP port 2000, here on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using DrataNix;

namespace Devices
{
    /// <summary>
    /// Answers the bus lock, device info, parameter reads and sets in DrataNix frames. The GNSS
    /// position (2002) and COG/SOG (2008) come from the time along its path; every other
    /// parameter holds what was last set, so later reads return it.
    /// </summary>
    public sealed class GradeController : TcpDevice
    {
        private static readonly string[] Actions = { "stop", "manual stop", "raise", "lower", "target" };
        private readonly DevicePath _Path;
        private readonly Dictionary<ushort, byte[]> _Values = new Dictionary<ushort, byte[]>();
        private uint _PositionReads;

        /// <summary>
        /// A controller on the port moving along the path, whose auto presets start at min and max.
        /// </summary>
        public GradeController(int port, DevicePath path, ushort min, ushort max, TextWriter log)
            : base("controller", port, log)
        {
            _Path = path;
            _Values[2003] = new byte[] { 0 };
            _Values[2004] = new byte[] { 5 };
            _Values[2005] = new byte[] { 5 };
            _Values[2006] = BitConverter.GetBytes(0);
            _Values[2007] = BitConverter.GetBytes(0u);
            _Values[2009] = BitConverter.GetBytes(min).Concat(BitConverter.GetBytes(max)).ToArray();
        }

        /// <summary>
        /// Reads the raw lock key and frames, answering each frame in turn.
        /// </summary>
        protected override void Serve(NetworkStream stream)
        {
            var packet = new Packet(0);
            var recent = new Queue<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                recent.Enqueue((byte)b);
                if (recent.Count > DeviceConstants.UsbLockKey.Length)
                {
                    recent.Dequeue();
                }
                if (recent.SequenceEqual(DeviceConstants.UsbLockKey))
                {
                    Print("LOCK");
                }
                packet.Append((byte)b);
                packet.ValidateAndReset();
                if (packet.IsComplete)
                {
                    byte[] reply = Answer(packet.Type, packet.GetPayload().ToArray());
                    if (reply != null)
                    {
                        lock (stream)
                        {
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                    packet = new Packet(0);
                }
            }
        }

        private byte[] Answer(byte type, byte[] payload)
        {
            var reply = new List<byte>();
            if (type == PacketType.DeviceInfoRequest)
            {
                Print("device info");
                byte[] info = new byte[DeviceInfoUnpacker.RevisionBLength];
                BitConverter.GetBytes(2009u).CopyTo(info, DeviceInfoUnpacker.SoftwarePartNumberOffset);
                BitConverter.GetBytes(0x01000000u).CopyTo(info, DeviceInfoUnpacker.SoftwareVersionOffset);
                Encoding.ASCII.GetBytes("STAND-IN-1").CopyTo(info, DeviceInfoUnpacker.SerialNumberOffset);
                BitConverter.GetBytes(1u).CopyTo(info, DeviceInfoUnpacker.HardwareRevisionOffset);
                Encoding.ASCII.GetBytes("Grade controller").CopyTo(info, DeviceInfoUnpacker.DeviceNameOffset);
                return Frame(PacketType.DeviceInfoResponse, info);
            }
            if (type == PacketType.ReadParameter)
            {
                var ids = new List<ushort>();
                for (int i = 0; i + 1 < payload.Length; i += 2)
                {
                    ushort id = BitConverter.ToUInt16(payload, i);
                    ids.Add(id);
                    byte[] value = Read(id);
                    reply.AddRange(BitConverter.GetBytes(id));
                    reply.Add((byte)(value == null ? ParameterResultCode.InvalidParameter : ParameterResultCode.Okay));
                    reply.Add((byte)(value?.Length ?? 0));
                    reply.AddRange(value ?? new byte[0]);
                }
                Print("read " + string.Join(",", ids));
                return Frame(PacketType.ParameterReadResponse, reply.ToArray());
            }
            if (type == PacketType.SetParameter)
            {
                for (int i = 0; i + 2 < payload.Length; i += 3 + payload[i + 2])
                {
                    ushort id = BitConverter.ToUInt16(payload, i);
                    byte[] value = payload.Skip(i + 3).Take(payload[i + 2]).ToArray();
                    lock (_Values)
                    {
                        _Values[id] = value;
                    }
                    Print("set " + id + " " + Describe(id, value));
                    reply.AddRange(BitConverter.GetBytes(id));
                    reply.Add((byte)ParameterResultCode.Okay);
                }
                return Frame(PacketType.ParameterSetResponse, reply.ToArray());
            }
            Print("packet type " + type + " not answered");
            return null;
        }

        /// <summary>
        /// The parameter's value now, or null for a parameter the controller does not have.
        /// </summary>
        private byte[] Read(ushort id)
        {
            DateTime now = DateTime.UtcNow;
            if (id == 2001)
            {
                return BitConverter.GetBytes(_PositionReads);
            }
            if (id == 2002)
            {
                _PositionReads++;
                var (latitude, longitude) = _Path.At(now);
                var stream = new MemoryStream();
                var writer = new BinaryWriter(stream);
                writer.Write((ushort)(now - DateTime.UnixEpoch).Days);
                writer.Write((uint)(now.TimeOfDay.Ticks / 1000));
                writer.Write((long)(latitude * 1e16));
                writer.Write((long)(longitude * 1e16));
                writer.Write((long)(_Path.Altitude * 1e6));
                writer.Write(new byte[] { 1, 4, 0, 14 });
                writer.Write((ushort)80);
                writer.Write((ushort)150);
                writer.Write(0);
                return stream.ToArray();
            }
            if (id == 2008)
            {
                return new[] { (byte)0 }.Concat(BitConverter.GetBytes((ushort)(_Path.Heading * Math.PI / 180 * 1e4)))
                    .Concat(BitConverter.GetBytes((ushort)(_Path.Speed * 100))).ToArray();
            }
            lock (_Values)
            {
                return _Values.TryGetValue(id, out byte[] value) ? value : null;
            }
        }

        private static string Describe(ushort id, byte[] value)
        {
            switch (id)
            {
                case 2003 when value.Length == 1:
                    return "implement action " + value[0] + (value[0] < Actions.Length ? " (" + Actions[value[0]] + ")" : "");
                case 2004 when value.Length == 1:
                    return "raise sensitivity " + value[0];
                case 2005 when value.Length == 1:
                    return "lower sensitivity " + value[0];
                case 2006 when value.Length == 4:
                    return "set point " + BitConverter.ToInt32(value, 0) / 1000.0 + " in";
                case 2009 when value.Length == 4:
                    return "presets min " + BitConverter.ToUInt16(value, 0) + " max " + BitConverter.ToUInt16(value, 2);
                default:
                    return BitConverter.ToString(value);
            }
        }

        /// <summary>
        /// A frame of the given type with the controller's address 0, as Packet.cs lays it out.
        /// </summary>
        private static byte[] Frame(byte type, byte[] payload)
        {
            var packet = new Packet(type);
            packet.InitializeHeader();
            foreach (byte b in payload)
            {
                packet.Append(b);
            }
            packet.UpdateLength();
            byte[] buffer = packet.GetCompletePortion().Array;
            packet.Append(Crc32.calculate_crc32(0xFFFFFFFF, ref buffer, 0, packet.GetCompletePortion().Count));
            return packet.GetCompletePortion().ToArray();
        }
    }
}
