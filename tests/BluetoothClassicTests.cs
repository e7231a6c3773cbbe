/*
 * Drives the Bluetooth Classic enumerator and its connection over loopback TCP, using devices
 * listed in CALTANO_BT_DEVICES. Each entry there is name, address and port joined by bars, and
 * entries are separated by semicolons. Discovery with a name filter must leave exactly one device,
 * and opening that device reaches the test's listener. The second test checks how the enumerator's
 * broadcast receiver is declared.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Content;
using Common.Tools.Background;
using DaPelsalixWifiCommLib2.General;
using DaPelsalixWifiCommLib2.LogProviders;
using RenviRio.Communication.BluetoothClassic;
using RenviRio.Communication.BluetoothClassic.Android;
using Xunit;

namespace Tests
{
    public class BluetoothClassicTests
    {
        [Fact]
        public void BondedDevicesAreListedAndOneConnects()
        {
            // Port 0 lets the OS pick a free port, which is read back on the next line.
            var receiver = new TcpListener(IPAddress.Loopback, 0);
            receiver.Start();
            int port = ((IPEndPoint)receiver.LocalEndpoint).Port;
            // Only the first name contains the filter "GNSS", so discovery should list only that
            // one.
            Environment.SetEnvironmentVariable("CALTANO_BT_DEVICES", $"GNSS-1|00:11:22:33:44:55|{port};Other|66:77:88:99:AA:BB|1");
            var enumerator = new BTClassicDeviceEnumerator(new SeriLogProvider(new StorageWrapper()), new BackgroundPollFactory(), new Activity());
            var listed = new ManualResetEventSlim();
            // The handler signals only when exactly one device is listed, so an update with any
            // other count does not end the wait.
            enumerator.AvailableDevicesUpdated += (s, e) => { if (enumerator.AvailableDevices.Count == 1) listed.Set(); };

            enumerator.OnStart();
            enumerator.DiscoverBluetoothDevices("GNSS");

            Assert.True(listed.Wait(5000));
            BTClassicDeviceInfo device = enumerator.AvailableDevices.Single();
            Assert.Equal(("GNSS-1", "00:11:22:33:44:55", true), (device.Name, device.Id, device.IsBound));

            IBTClassicComm connection = enumerator.CreateDeviceConnection();
            connection.PairedDevice = device.Name;
            // Open has already connected, so AcceptTcpClient returns the pending connection
            // without blocking.
            Assert.True(connection.Open(null));
            using (TcpClient peer = receiver.AcceptTcpClient())
            {
                Assert.True(connection.Connected);
                // Send reports the number of bytes written, here all 3.
                Assert.Equal(3u, connection.Send(new byte[] { 1, 2, 3 }, 3));
                var buffer = new byte[3];
                peer.GetStream().ReadExactly(buffer);
                Assert.Equal(new byte[] { 1, 2, 3 }, buffer);

                peer.GetStream().Write(new byte[] { 0x24, 0x47 });
                // Receive yields one byte per call as an int, in the order the bytes arrived.
                Assert.Equal(0x24, connection.Receive());
                Assert.Equal(0x47, connection.Receive());
            }
            // The device ended the link: the failed read gives -1.
            Assert.Equal(-1, connection.Receive());
            connection.Close();
            Assert.False(connection.Connected);
            enumerator.OnStop();
            receiver.Stop();
        }

        [Fact]
        public void TheBluetoothReceiverIsNotOpenToOtherApps()
        {
            var declared = (BroadcastReceiverAttribute)Attribute.GetCustomAttribute(typeof(BTClassicDeviceEnumerator.BluetoothReceiver), typeof(BroadcastReceiverAttribute));
            // With Exported false, other apps cannot send broadcasts to this receiver.
            Assert.False(declared.Exported);
        }
    }
}
