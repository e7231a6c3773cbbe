/*
 * Tests the grade-controller client in two ways: end to end against an in-process TCP fake
 * controller, and directly on single parameter containers built from a device wrapper. Rig wires a
 * TcpDeviceConnection, a connection manager, and connection, parsing and sending engines over one
 * container list. The fake answers device-info, read and set frames on the one socket it accepts
 * and records each set by parameter id. The engines run on background pollers, so tests wait with
 * WaitFor until container fields or the fake's counters change. Each end-to-end test disposes its
 * Rig, which stops the pollers and closes both ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DrataNix;
using GradingAssistDemo.Common;
using GradingAssistDemo.Communication;
using GradingAssistDemo.Droid;
using GradingAssistDemo.Mappers;
using GradingAssistDemo.Models;
using Xunit;

namespace Tests
{
    public class GradingAssistDemoTests
    {
        [Fact]
        public void ConnectionEngineConnectsAndReadsTheDeviceInfo()
        {
            using var rig = new Rig();
            // The info object is taken before the handshake finishes, and the wait expects this
            // same reference to be filled in once the fake's device-info reply arrives.
            DrataNix.RenviRio info = rig.Connection.ControllerInformation;
            WaitFor(() => rig.Manager.IsConnected && info.SerialNumber != null);

            Assert.True(rig.Connection.IsOpened);
            Assert.Equal(0x01020003u, info.SoftwareVersion);
            // The fake writes each string into a zero-filled buffer of fixed length, so trailing
            // NULs are trimmed before comparing.
            Assert.Equal("SN-7", info.SerialNumber.TrimEnd('\0'));
            Assert.Equal("Grader", Encoding.ASCII.GetString(info.DeviceName).TrimEnd('\0'));
        }

        [Fact]
        public void PollingFillsGnssCogSogAndPresetsContainers()
        {
            using var rig = new Rig();
            var gnss = rig.Get<GnssPositionInfoParameters>();
            var cogSog = rig.Get<CogSogInfoParameters>();
            var presets = rig.Get<AutoPresetsTableParameters>();
            // Waiting on one field from each container means the fake has answered the reads for
            // 2002, 2008 and 2009 and their values have reached the containers.
            WaitFor(() => gnss.NumberOfSVs == 14 && cogSog.SOG > 0 && presets.Min1DC == 300);

            Assert.Equal(new DateTime(2022, 1, 8, 1, 0, 0), gnss.PositionDateTime);
            Assert.Equal(45.1234567, gnss.Latitude, 9);
            Assert.Equal(-93.5, gnss.Longitude, 9);
            Assert.Equal(250.5 - 25.0, gnss.Elevation, 6);
            Assert.Equal(GnssTypeOfSystem.Glonass, gnss.TypeOfSystem);
            Assert.Equal(GnssMethod.RTKFixed, gnss.Method);
            Assert.Equal(0.85f, gnss.Hdop, 4);
            Assert.Equal(1.5f, gnss.Pdop, 4);
            // The fake's 2008 value is the byte 1 followed by the 16-bit words 31416 and 250. They
            // are expected back as Magnetic, 3.1416 and 2.5.
            Assert.Equal(COGReference.Magnetic, cogSog.CogReference);
            Assert.Equal(3.1416, cogSog.COG, 9);
            Assert.Equal(2.5, cogSog.SOG, 9);
            Assert.Equal(700, presets.Max1DC);
        }

        [Fact]
        public void ASetIsAcknowledgedAndClearsSetPending()
        {
            using var rig = new Rig();
            // A device-info request shows the socket is up and the engines are running before any
            // value is staged.
            WaitFor(() => rig.Controller.DeviceInfoRequests > 0);
            var action = rig.Get<GradingImplementControlParameters>();
            var setPoint = rig.Get<SetPointControlParameters>();
            ControllerParameter actionParameter = action.Parameters.Single(), setPointParameter = setPoint.Parameters.Single();

            action.ControlAction = GraderControlAction.TARGET;
            setPoint.SetPoint = -1.234;
            // Both flags are set as soon as the properties are assigned, before any set response
            // has come back.
            Assert.True(actionParameter.SetPending && setPointParameter.SetPending);

            // The wait needs both ids recorded by the fake and both pending flags cleared by its
            // set response.
            WaitFor(() => rig.Controller.Sets.Count == 2 && !actionParameter.SetPending && !setPointParameter.SetPending);
            Assert.Equal(new byte[] { 4 }, rig.Controller.Sets[2003]);
            // -1.234 goes out as 2E FB FF FF, which is -1234 as a little-endian 32-bit integer.
            Assert.Equal(new byte[] { 0x2E, 0xFB, 0xFF, 0xFF }, rig.Controller.Sets[2006]);
        }

        [Fact]
        public void PresetsSetWithOnlyTheMaximumStagedKeepTheStoredMinimum()
        {
            // No engine is attached here, so Update below stands in for a read response by hand.
            var presets = AutoPresetsTableContainers.GetAutoPresetsTableMappings(new DeviceWrapper(new Android.App.Activity()));
            presets.Max1DC = 800;
            presets.SetMinMax();
            // With nothing read yet, the minimum stays at 250 while the staged maximum 800 is
            // used.
            Assert.Equal((250, 800), (presets.Min1DC, presets.Max1DC));

            // Feeds a read of 300 and 700 in the same word layout the fake serves for 2009.
            // Staging 900 afterwards keeps 300, the minimum that was read.
            presets.Parameters.Single().Update(LittleEndian(w => { w.Write((ushort)300); w.Write((ushort)700); }));
            presets.Max1DC = 900;
            presets.SetMinMax();
            Assert.Equal((300, 900), (presets.Min1DC, presets.Max1DC));
        }

        [Fact]
        public void ANewMessageCountRequestsThePositionAgain()
        {
            var device = new DeviceWrapper(new Android.App.Activity());
            var position = GnssPositionDataContainers.GetGnssPositionInfoMappings(device);
            var count = GnssPositionDataContainers.GetGnssMessageCountMappings(device, position);
            // Cleared first, so the assertion shows that the count update raised the request and
            // construction did not.
            position.RequestUpdate = false;

            // 5 as a little-endian 32-bit count.
            count.Parameters.Single().Update(new byte[] { 5, 0, 0, 0 });
            Assert.Equal(5u, count.GnssMessageCount);
            Assert.True(position.RequestUpdate);
        }

        [Fact]
        public void ANewCogSogValueAnnouncesItsReference()
        {
            var cogSog = CogSogDataContainers.GetCogSogInfoMappings(new DeviceWrapper(new Android.App.Activity()));
            var changed = new ConcurrentQueue<string>();
            // The handler may run off the test thread, so names go into a concurrent queue and the
            // test waits for SOG before checking.
            cogSog.PropertyChanged += (sender, e) => changed.Enqueue(e.PropertyName);

            // Uses the same layout as the fake's 2008 value: reference byte 1, COG word 0 and SOG
            // word 250.
            cogSog.Parameters.Single().Update(new byte[] { 1, 0, 0, 250, 0 });
            WaitFor(() => changed.Contains("SOG"));
            Assert.Equal(COGReference.Magnetic, cogSog.CogReference);
            Assert.Contains("CogReference", changed);
        }

        /// <summary>
        /// Checks every 20 ms and fails the test once 10 seconds pass without the condition
        /// holding.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out waiting");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// BinaryWriter writes numbers little-endian, so this builds the fake's values and hand-fed
        /// updates in that byte order.
        /// </summary>
        private static byte[] LittleEndian(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        /// <summary>
        /// The app's wiring of WifiService, pointed at the fake controller.
        /// </summary>
        private sealed class Rig : IDisposable
        {
            public readonly FakeController Controller = new FakeController();
            public readonly TcpDeviceConnection Connection;
            public readonly DeviceConnectionManager Manager;
            private readonly IList<IParameterContainer> _containers;
            /// <summary>
            /// Handed to the connection as its receive poller and stopped explicitly in Dispose.
            /// Each engine gets its own poller.
            /// </summary>
            private readonly BackgroundWorkerPoll _receiver = new BackgroundWorkerPoll(10);
            private readonly ConnectionEngine _connectionEngine;
            private readonly SendingEngine _sendingEngine;

            public Rig()
            {
                var activity = new Android.App.Activity();
                var formsDevice = new DeviceWrapper(activity);
                var socket = new SocketWrapper(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Connects to the port the fake's listener was given on loopback.
                Connection = new TcpDeviceConnection(socket, _receiver, "127.0.0.1", Controller.Port);
                // The parsing and sending engines share this one list, so Get returns the same
                // objects they fill and send from.
                _containers = ParameterContainers.GetParameterContainers(formsDevice).ToList();
                Manager = new DeviceConnectionManager(Connection, new WifiInfo(activity, "CaltaNo"), formsDevice);
                _connectionEngine = new ConnectionEngine(Manager, new BackgroundWorkerPoll(50));
                new ParsingEngine(Connection, _containers);
                _sendingEngine = new SendingEngine(Connection, _containers, new BackgroundWorkerPoll(50), null);
            }

            /// <summary>
            /// Single throws unless exactly one container of the type is in the list.
            /// </summary>
            public T Get<T>() => _containers.OfType<T>().Single();

            public void Dispose()
            {
                // The pollers stop before the connection closes, and the fake is disposed last,
                // after the client side is shut.
                _connectionEngine.Dispose();
                _sendingEngine.Dispose();
                _receiver.StopPolling();
                Connection.Close();
                Controller.Dispose();
            }
        }

        /// <summary>
        /// A grade controller on 127.0.0.1 that answers device info, reads and sets in DrataNix frames.
        /// </summary>
        private sealed class FakeController : IDisposable
        {
            /// <summary>
            /// Port 0 lets the OS pick a free port, which Port reads back after Start.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Thread _thread;
            private readonly Dictionary<ushort, byte[]> _values = new Dictionary<ushort, byte[]>
            {
                [2002] = LittleEndian(w =>
                {
                    w.Write((ushort)19000); w.Write(36000000u);
                    w.Write(451234567000000000L); w.Write(-935000000000000000L); w.Write(250500000L);
                    w.Write(new byte[] { 1, 4, 0, 14 });
                    w.Write((ushort)85); w.Write((ushort)150); w.Write(2500);
                }),
                [2008] = LittleEndian(w => { w.Write((byte)1); w.Write((ushort)31416); w.Write((ushort)250); }),
                [2009] = LittleEndian(w => { w.Write((ushort)300); w.Write((ushort)700); }),
            };
            private int _deviceInfoRequests;

            public FakeController()
            {
                _listener.Start();
                // A background thread, so a blocked accept cannot keep the test process alive.
                _thread = new Thread(Serve) { IsBackground = true };
                _thread.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            /// <summary>
            /// A volatile read sees increments made on the serve thread.
            /// </summary>
            public int DeviceInfoRequests => Volatile.Read(ref _deviceInfoRequests);

            /// <summary>
            /// Holds the last value per parameter id. A repeated set of an id overwrites the
            /// earlier one.
            /// </summary>
            public ConcurrentDictionary<ushort, byte[]> Sets { get; } = new ConcurrentDictionary<ushort, byte[]>();

            /// <summary>
            /// Serves one client. Bytes are appended one at a time to a Packet, and each completed
            /// packet is answered and replaced by a fresh one.
            /// </summary>
            private void Serve()
            {
                try
                {
                    using TcpClient client = _listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    var packet = new Packet(0);
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        packet.Append((byte)b);
                        packet.ValidateAndReset();
                        if (packet.IsComplete)
                        {
                            byte[] reply = Answer(packet.Type, packet.GetPayload().ToArray());
                            stream.Write(reply, 0, reply.Length);
                            packet = new Packet(0);
                        }
                    }
                }
                catch (Exception)
                {
                    // The test closed the listener or the connection.
                }
            }

            private byte[] Answer(byte type, byte[] p)
            {
                var reply = new List<byte>();
                if (type == PacketType.DeviceInfoRequest)
                {
                    Interlocked.Increment(ref _deviceInfoRequests);
                    // A zero-filled buffer of the unpacker's full length, with the version, serial
                    // and name written at its offsets. Every other byte stays zero.
                    byte[] info = new byte[DeviceInfoUnpacker.RevisionBLength];
                    BitConverter.GetBytes(0x01020003u).CopyTo(info, DeviceInfoUnpacker.SoftwareVersionOffset);
                    Encoding.ASCII.GetBytes("SN-7").CopyTo(info, DeviceInfoUnpacker.SerialNumberOffset);
                    Encoding.ASCII.GetBytes("Grader").CopyTo(info, DeviceInfoUnpacker.DeviceNameOffset);
                    return DrataNixTests.Frame(PacketType.DeviceInfoResponse, info);
                }
                if (type == PacketType.ReadParameter)
                {
                    // A read payload is a run of 16-bit little-endian ids, and an odd trailing
                    // byte is skipped. Each answer holds the id, a result code, the value length
                    // and the value. An unknown id gets InvalidParameter and length 0. For
                    // example, D2 07 asks for 2002.
                    for (int i = 0; i + 1 < p.Length; i += 2)
                    {
                        bool known = _values.TryGetValue((ushort)(p[i] | p[i + 1] << 8), out byte[] value);
                        value ??= new byte[0];
                        reply.AddRange(new[] { p[i], p[i + 1], (byte)(known ? ParameterResultCode.Okay : ParameterResultCode.InvalidParameter), (byte)value.Length });
                        reply.AddRange(value);
                    }
                    return DrataNixTests.Frame(PacketType.ParameterReadResponse, reply.ToArray());
                }
                // Set records are two id bytes, a length byte and the value, so each step is 3
                // plus the length. For example, D3 07 01 04 sets 2003 to {4}. A type that is
                // neither request skips the loop and gets an empty set response.
                for (int i = 0; type == PacketType.SetParameter && i + 2 < p.Length; i += 3 + p[i + 2])
                {
                    // Take stops at the end of the payload if a length runs past it.
                    Sets[(ushort)(p[i] | p[i + 1] << 8)] = p.Skip(i + 3).Take(p[i + 2]).ToArray();
                    reply.AddRange(new byte[] { p[i], p[i + 1], (byte)ParameterResultCode.Okay });
                }
                return DrataNixTests.Frame(PacketType.ParameterSetResponse, reply.ToArray());
            }

            public void Dispose()
            {
                // Stopping the listener makes a pending accept throw, which Serve swallows. Join
                // then waits up to 5 seconds.
                _listener.Stop();
                _thread.Join(5000);
            }
        }
    }
}
