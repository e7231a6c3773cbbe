/*
 * Checks the DrataNix packet layer from raw bytes to parsed parameters, and the TCP connection,
 * poller and watchdog built on it. Feed rebuilds packets from a byte stream one byte at a time.
 * Frame builds a CRC-closed packet the way a controller sends it. Requests built by the formatters
 * and replies built by Frame are parsed back after junk bytes. The connection test runs a loopback
 * server thread that reads one packet, answers a device info request and waits for the link to
 * close. The last two tests drive BackgroundWorkerPoll in real time and WatchDog through a timer
 * the test ticks by hand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrataNix;
using Xunit;

namespace Tests
{
    public class DrataNixTests
    {
        /// <summary>
        /// Junk bytes placed before frames; each parse after them must still find exactly one
        /// packet.
        /// </summary>
        private static readonly byte[] Noise = { 0x00, 0xAA, 0x13, 0x55, 0xAA, 0xAA };

        /// <summary>
        /// Feeds bytes one at a time, as TcpDeviceConnection does, and returns the complete packets.
        /// </summary>
        private static List<Packet> Feed(IEnumerable<byte> bytes)
        {
            var packets = new List<Packet>();
            var packet = new Packet(0);
            foreach (byte b in bytes)
            {
                packet.Append(b);
                // Calling ValidateAndReset after every byte is what lets Feed skip junk and a
                // frame with a bad CRC before a later packet completes.
                packet.ValidateAndReset();
                if (packet.IsComplete)
                {
                    packets.Add(packet);
                    // A complete packet is kept as it is, so a new Packet takes the bytes that
                    // follow.
                    packet = new Packet(0);
                }
            }
            return packets;
        }

        /// <summary>
        /// Builds a framed packet, as a controller would send it.
        /// </summary>
        internal static byte[] Frame(byte type, byte[] payload)
        {
            var packet = new Packet(type);
            // The header is set up first so the payload bytes land after it.
            packet.InitializeHeader();
            foreach (byte b in payload)
            {
                packet.Append(b);
            }
            // The length field is written once the whole payload is in, and before the CRC is
            // taken, so the CRC covers it.
            packet.UpdateLength();
            byte[] buffer = packet.GetCompletePortion().Array;
            // The CRC covers the first Count bytes of the backing array, header through payload,
            // starting from 0xFFFFFFFF, and is appended last. That is why flipping the final byte
            // breaks the check.
            packet.Append(Crc32.calculate_crc32(0xFFFFFFFF, ref buffer, 0, packet.GetCompletePortion().Count));
            return packet.GetCompletePortion().ToArray();
        }

        private static NumericParameter Numeric(uint id, bool signed, int size)
        {
            // Signed parameters get type S32 and unsigned ones MonitoringInfo; size is the value's
            // width in bytes.
            return new NumericParameter(new NumericParameterDescriptor(signed ? ParameterType.S32 : ParameterType.MonitoringInfo, id, "p", signed, size));
        }

        [Fact]
        public void ReadRequestAndItsResponseParseAfterNoise()
        {
            NumericParameter count = Numeric(2001, false, 4);
            NumericParameter setPoint = Numeric(2006, true, 4);
            var formatter = new ParameterReadFormatter();
            formatter.CreatePacket(0);
            // The 3 set here comes back as the request's source address.
            formatter.Initialize(3);
            formatter.Add(count, true);
            formatter.Add(setPoint, true);
            // count is added a second time, but the request below carries it only once.
            formatter.Add(count, true);
            formatter.CompletePacket();

            Packet request = Feed(Noise.Concat(formatter.Packet.GetCompletePortion())).Single();
            Assert.Equal(PacketType.ReadParameter, request.Type);
            Assert.Equal(3, request.SourceAddress);
            // Ids go out as two little-endian bytes: 2001 is 0x07D1, sent as D1 07, and 2006 as D6
            // 07.
            Assert.Equal(new byte[] { 0xD1, 0x07, 0xD6, 0x07 }, request.GetPayload().ToArray());

            // Each entry is an id, two more bytes and a 4-byte little-endian value. 42 goes with
            // 2001, and 2E FB FF FF is 0xFFFFFB2E, which is -1234 read as signed.
            byte[] payload = { 0xD1, 0x07, 0, 4, 42, 0, 0, 0, 0xD6, 0x07, 0, 4, 0x2E, 0xFB, 0xFF, 0xFF };
            Packet response = Feed(Noise.Concat(Frame(PacketType.ParameterReadResponse, payload))).Single();
            int stopped = 0;
            // stopped starts at 0 and comes back as the offset where parsing ended; equal to the
            // payload length, it shows every byte was used.
            IList<ParameterReadResultFragment> fragments = ParameterReadParser.GetParameterResults(response, ref stopped);
            // Update takes the raw fragment. The signed flag makes 2006 read as -1234, while 2001
            // reads as unsigned 42.
            count.Update(fragments[0].Value);
            setPoint.Update(fragments[1].Value);

            Assert.Equal(payload.Length, stopped);
            Assert.Equal(new ushort?[] { 2001, 2006 }, fragments.Select(f => f.ParameterId));
            Assert.Equal(42u, Convert.ToUInt32(count.Value));
            Assert.Equal(-1234, Convert.ToInt32(setPoint.Value));
        }

        [Fact]
        public void SetRequestAndItsAcknowledgementParseAfterNoise()
        {
            NumericParameter setPoint = Numeric(2006, true, 4);
            // SetValue takes a decimal, and the request must carry it as the 4-byte value 2E FB FF
            // FF.
            setPoint.SetValue(-1234m);
            var formatter = new ParameterSetFormatter();
            formatter.CreatePacket(0);
            formatter.Add(setPoint);
            formatter.CompletePacket();

            Packet request = Feed(Noise.Concat(formatter.Packet.GetCompletePortion())).Single();
            Assert.Equal(PacketType.SetParameter, request.Type);
            // A set entry is the id D6 07, the size 4, then -1234 in little-endian order.
            Assert.Equal(new byte[] { 0xD6, 0x07, 4, 0x2E, 0xFB, 0xFF, 0xFF }, request.GetPayload().ToArray());

            // The acknowledgement is the id followed by a result code; the 0 here equals Okay.
            Packet ack = Feed(Noise.Concat(Frame(PacketType.ParameterSetResponse, new byte[] { 0xD6, 0x07, 0 }))).Single();
            int stopped = 0;
            ParameterSetResultFragment fragment = ParameterSetParser.GetParameterResults(ack, ref stopped).Single();
            Assert.Equal((ushort)2006, fragment.ParameterId);
            Assert.Equal((byte)ParameterResultCode.Okay, fragment.ResultCode);
        }

        [Fact]
        public void AFrameWithABadCrcIsDroppedAndTheNextOneParses()
        {
            byte[] bad = Frame(PacketType.DeviceInfoResponse, new byte[] { 1, 2, 3 });
            // XOR with 0xFF changes the last CRC byte, so the first frame fails its check.
            bad[bad.Length - 1] ^= 0xFF;
            byte[] good = Frame(PacketType.DeviceInfoResponse, new byte[] { 4, 5 });

            // Single shows that the bad frame yields nothing and does not keep the good frame
            // behind it from parsing.
            Packet packet = Feed(bad.Concat(good)).Single();
            Assert.Equal(new byte[] { 4, 5 }, packet.GetPayload().ToArray());
        }

        [Fact]
        public void DeviceInfoUnpackerDecodesARevisionBPayload()
        {
            // The payload starts zeroed, and fields are written at the unpacker's own offsets, so
            // the test follows whatever layout it defines.
            byte[] payload = new byte[DeviceInfoUnpacker.RevisionBLength];
            BitConverter.GetBytes(1234u).CopyTo(payload, DeviceInfoUnpacker.SoftwarePartNumberOffset);
            // BitConverter writes in the machine's byte order, which the unpacker must read back
            // the same way.
            BitConverter.GetBytes(0x01020003u).CopyTo(payload, DeviceInfoUnpacker.SoftwareVersionOffset);
            Encoding.UTF8.GetBytes("SN-0042").CopyTo(payload, DeviceInfoUnpacker.SerialNumberOffset);
            BitConverter.GetBytes(7u).CopyTo(payload, DeviceInfoUnpacker.HardwareRevisionOffset);
            Encoding.UTF8.GetBytes("Grader").CopyTo(payload, DeviceInfoUnpacker.DeviceNameOffset);
            Packet packet = Feed(Frame(PacketType.DeviceInfoResponse, payload)).Single();

            Assert.Equal(1234u, DeviceInfoUnpacker.GetSoftwarePartNumber(packet));
            Assert.Equal(0x01020003u, DeviceInfoUnpacker.GetSoftwareVersion(packet));
            // The serial number comes back padded with NUL to its full length. The device name
            // comes back as bytes for the caller to decode and trim.
            Assert.Equal("SN-0042".PadRight(DeviceInfoUnpacker.SerialNumberLength, '\0'), DeviceInfoUnpacker.GetSerialNumber(packet));
            Assert.Equal(7u, DeviceInfoUnpacker.GetHardwareRevision(packet));
            Assert.Equal("Grader", Encoding.UTF8.GetString(DeviceInfoUnpacker.GetDeviceName(packet)).TrimEnd('\0'));
        }

        [Fact]
        public void TcpDeviceConnectionExchangesARequestAndAResponse()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var raw = new List<byte>();
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var packet = new Packet(0);
                    // Bytes are fed one at a time as in Feed. Each one is also kept in raw, so the
                    // lock key sent ahead of the packet can be checked.
                    while (!packet.IsComplete)
                    {
                        int b = stream.ReadByte();
                        raw.Add((byte)b);
                        packet.Append((byte)b);
                        packet.ValidateAndReset();
                    }
                    if (packet.Type == PacketType.DeviceInfoRequest)
                    {
                        // A reply of the revision A length carries no hardware revision, which the
                        // connection reports as null below. Only the software version byte is set,
                        // to 9.
                        byte[] info = new byte[DeviceInfoUnpacker.RevisionALength];
                        info[DeviceInfoUnpacker.SoftwareVersionOffset] = 9;
                        byte[] reply = Frame(PacketType.DeviceInfoResponse, info);
                        stream.Write(reply, 0, reply.Length);
                    }
                    // Waiting for one more byte, or the end of the stream, keeps the link open
                    // until the client closes it.
                    stream.ReadByte();
                }
            });
            server.Start();

            var poller = new BackgroundWorkerPoll(10);
            var connection = new TcpDeviceConnection(new LoopbackSocket(), poller, "127.0.0.1", port);
            var received = new ManualResetEventSlim();
            connection.PacketReceived += (device, e) => received.Set();
            try
            {
                Assert.True(connection.Open());
                connection.StartReceiver();
                // The lock key from LockBus must reach the server before the request, as the check
                // on raw shows.
                connection.LockBus();
                Assert.True(connection.Send(DeviceConnectionManager.GetDeviceInfoRequestPacket()));

                Assert.True(received.Wait(5000));
                Assert.Equal(DeviceConstants.UsbLockKey, raw.Take(DeviceConstants.UsbLockKey.Length));
                // ControllerInformation is filled from the reply by the time PacketReceived has
                // fired.
                Assert.Equal(9u, connection.ControllerInformation.SoftwareVersion);
                Assert.Null(connection.ControllerInformation.HardwareRevision);
            }
            finally
            {
                poller.StopPolling();
                // Close ends the server's last ReadByte, so the Join that follows can finish; Join
                // waits at most 5 s.
                connection.Close();
                server.Join(5000);
                listener.Stop();
            }
        }

        [Fact]
        public async Task APollerRestartedWithinOneIntervalPollsOncePerInterval()
        {
            var watch = Stopwatch.StartNew();
            var polls = new List<long>();
            // The list is locked on both sides because polls run on another thread while the test
            // reads it.
            var poller = new BackgroundWorkerPoll(100) { PollMethod = () => { lock (polls) polls.Add(watch.ElapsedMilliseconds); return true; } };
            // Stopping and starting again at once must not leave two poll loops running; two loops
            // would put polls much closer together than the 100 ms interval.
            poller.StartPolling();
            poller.StopPolling();
            poller.StartPolling();
            await Task.Delay(1000);
            poller.StopPolling();

            lock (polls)
            {
                Assert.True(polls.Count > 1);
                // Every gap between consecutive polls must be at least 50 ms, half the interval.
                // That leaves room for timer jitter but still catches a second loop.
                Assert.All(polls.Zip(polls.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 50, long.MaxValue));
            }
        }

        [Fact]
        public void AWatchDogStartedWithoutAResetTripsOnlyAfterItsTimeout()
        {
            var device = new TickDevice();
            var watchDog = new WatchDog(device, 100);
            int trips = 0;
            watchDog.WatchdogTripped += (sender, e) => trips++;

            // Start runs with no Reset, and the first tick comes before 100 ms have passed, so it
            // must not trip.
            watchDog.Start();
            device.Tick();
            Assert.Equal(0, trips);
            Thread.Sleep(150);
            // After 150 ms, past the 100 ms timeout, the next tick trips once.
            device.Tick();
            Assert.Equal(1, trips);
        }

        /// <summary>
        /// Runs the timer callback only when the test ticks it.
        /// </summary>
        private class TickDevice : IFormsDevice
        {
            /// <summary>
            /// Holds the callback given to StartTimer, so Tick works only after WatchDog.Start has
            /// registered it.
            /// </summary>
            private Func<bool> _callback;

            public void Tick() => _callback();

            public void StartTimer(TimeSpan interval, Func<bool> callback) => _callback = callback;

            /// <summary>
            /// Events fire on the calling thread, so trips++ has run before Tick returns and the
            /// assertion can read it at once.
            /// </summary>
            public void FireOnUiThread(Delegate del, object sender, EventArgs e) => del.Fire(sender, e);

            public void BeginInvokeOnMainThread(Action action) => action();
        }

        /// <summary>
        /// A plain TCP client socket for TcpDeviceConnection.
        /// </summary>
        private class LoopbackSocket : ISocket
        {
            private TcpClient _client;

            public bool Connected => _client != null && _client.Connected;

            /// <summary>
            /// Available is 0 before connecting and after Dispose, rather than throwing.
            /// </summary>
            public int Available => _client?.Available ?? 0;

            public void ConnectIP(string address, int port)
            {
                _client = new TcpClient();
                _client.Connect(IPAddress.Parse(address), port);
            }

            public int Receive(byte[] buffer, int size) => _client.Client.Receive(buffer, size, SocketFlags.None);

            public int Send(byte[] buffer, int size) => _client.Client.Send(buffer, size, SocketFlags.None);

            public bool CheckIPValid(string strIP) => IPAddress.TryParse(strIP, out _);

            public void Close() => Dispose();

            /// <summary>
            /// Close and Dispose both clear the client, so Connected turns false and a second call
            /// does nothing.
            /// </summary>
            public void Dispose()
            {
                _client?.Dispose();
                _client = null;
            }
        }
    }
}
