/*
 * Integration tests that drive the host app with HostRun scripts against local fake servers on
 * free loopback ports, then check the app transcript and the servers' or controller's logs. The
 * "Host" collection keeps these tests from running in parallel with other tests in the same
 * collection. The firmware test covers listing, a failed update, refresh and a successful update;
 * the WMS test loads layers online and then from the tile cache in the same data directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Devices;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class ServerJobsTests
    {
        [Fact]
        public void FirmwareManagerListsCachesAndUpdatesTheController()
        {
            string folder = HostRun.NewDataDir();
            Directory.CreateDirectory(folder);
            // Both files are dated in the past, and a later file is added with a newer date.
            AddFirmware(folder, "fw-2.bin", -3);
            AddFirmware(folder, "fw-3.5.bin", -2);
            var serverLog = new StringWriter();
            var controllerLog = new StringWriter();
            int port = FreePort();
            using var server = new FirmwareServer(port, folder, serverLog);
            server.Start();
            using var controller = DeviceJobsTests.OnControllerPort(() => new AlrenoController(2000, new DevicePath(49.7107, -98.5268, 250, 0, 2), 300, "rtk", "1.7", "Alreno", controllerLog));
            string url = "http://127.0.0.1:" + port + "/api/firmware/";
            // The last argument adds fw-4.bin during the run, so the refresh after the "# new
            // file" step finds three files instead of two.
            string text = HostRun.Run("pref pref_AlrenoControllerIp 127.0.0.1\npref pref_FirmwareServerSslUrl " + url + "\npref pref_FirmwareServerUrl " + url
                + "\nmenu mnu_connect_wifi\nwait 1000\nmenu menu_firmware\nwait 1000\nshow\nclick btnUpdateController\n# new file\nclick btnReferesh\nwait 1000\nback\n"
                + "pref pref_ApSsid FieldRouter\npref pref_ApPassword secret123\nmenu menu_firmware\nwait 500\nselect firmware_spinner 0\nclick btnUpdateController\nwait 1500\nback\nmenu menu_firmware",
                null, null, null, () => AddFirmware(folder, "fw-4.bin", -1));

            Assert.Contains("txFirmwareVersion TextView \"1.7\"", text);
            Assert.Matches("items=2 \\[3.5 - \\(.*\\), 2 - \\(.*\\)\\]", text);
            // The first update runs before the Wi-Fi SSID and password preferences are set, so it
            // fails with this toast.
            Assert.Contains("toast: err:Please make sure to update the Wifi 'SSID' and 'Password'", text);
            Assert.Contains("toast: inf:Firmware list updated", text);
            // Only the transcript from the last menu visit is checked, after the refresh and the
            // successful update.
            Assert.Matches("items=3 \\[4 - \\(.*\\), 3.5 - \\(.*\\), 2 - \\(.*\\)\\]", text.Substring(text.LastIndexOf("> menu menu_firmware", StringComparison.Ordinal)));
            Assert.Contains("txFirmwareVersion TextView \"4\"", text.Substring(text.LastIndexOf("> menu menu_firmware", StringComparison.Ordinal)));
            // The firmware list is fetched twice: once on the first visit and once on refresh.
            Assert.Equal(2, Regex.Matches(serverLog.ToString(), "GET /api/firmware/TrailBlazerV4").Count);
            // Command 7 sends the access-point SSID and password, and command 6 sends the update
            // URL and version.
            Assert.Contains("alreno: command 7,FieldRouter,secret123", controllerLog.ToString());
            Assert.Contains("alreno: command 6," + url + "update/fw-4,4", controllerLog.ToString());
            Assert.Contains("alreno: fetched 4 bytes from " + url + "update/fw-4, now version 4", controllerLog.ToString());
        }

        [Fact]
        public void WmsLayersLoadFromTheServerAndThenFromTheCache()
        {
            string dataDir = HostRun.NewDataDir();
            int port = FreePort();
            string url = "http://127.0.0.1:" + port + "/geoserver/ows";
            // This first run only stores the WMS URL in dataDir; the later runs reuse that
            // directory.
            HostRun.Run("pref pref_WmsServerUrl " + url, dataDir);
            const string AddLayer = "click btnManageLayers\nclick btnAddLayer\nmenu menu_wms\n";
            string online;
            // Each layer is given as a name and four bounds.
            using (var server = new WmsServer(port, new[] { ("CaltaNo_IDM", -98.53, 49.70, -98.52, 49.72), ("Fields", -98.6, 49.6, -98.4, 49.8) }, TextWriter.Null))
            {
                server.Start();
                online = HostRun.Run("wait 1500\nshow\n" + AddLayer + "type edtWmsServer " + url + "\nclick btnWmsGo\nwait 1000\nshow\nselect spnOnlineLayers 1\nclick btnWmsAddLayer\nback\nwait 3000\nshow", dataDir);
            }
            // The server has been disposed, so these tiles can only come from the cache.
            string offline = HostRun.Run("wait 1500\nshow\n" + AddLayer + "click btnToggleWmsOffline\nwait 500\nshow\nselect spnOfflineLayers 1\nclick btnWmsAddLayer\nback\nwait 3000\nshow\n"
                + AddLayer + "click btnToggleWmsOffline\nwait 300\nclick btnDeleteCache", dataDir);

            string tiles = Path.Combine(dataDir, "cache", "Tiles");
            Assert.Contains("map: Polyline 5 points", online);
            Assert.Contains("map: TileOverlay WmsOfflineTileProvider, visible, tile 14/3708/5577: 512x512", online);
            Assert.Contains("spnOnlineLayers Spinner selected=0 \"CaltaNo_IDM\" items=2 [CaltaNo_IDM, Fields]", online);
            Assert.Equal(2, Regex.Matches(online.Substring(online.LastIndexOf("> show", StringComparison.Ordinal)), "tile 11/463/697: 512x512").Count);
            Assert.Contains("map: TileOverlay WmsOfflineTileProvider, visible, tile 14/3708/5577: 512x512", offline.Substring(0, offline.IndexOf("> click btnManageLayers", StringComparison.Ordinal)));
            Assert.Contains("spnOfflineLayers Spinner selected=0 \"CaltaNo_IDM\" items=2 [CaltaNo_IDM, Fields]", offline);
            Assert.Equal(2, Regex.Matches(offline.Substring(offline.LastIndexOf("> show", StringComparison.Ordinal)), "tile 11/463/697: 512x512").Count);
            Assert.Contains("toast: inf:All Cached Tiles deleted", offline);
            // After the delete, the tile cache directory must be missing or hold no files.
            Assert.Empty(Directory.Exists(tiles) ? Directory.GetFiles(tiles, "*", SearchOption.AllDirectories) : new string[0]);
        }

        private static void AddFirmware(string folder, string name, int days)
        {
            string path = Path.Combine(folder, name);
            // The file body is the name's first four characters, so "fw-4" is the 4 bytes in the
            // controller log.
            File.WriteAllText(path, name.Substring(0, 4));
            // days is negative, so each file is dated in the past, and a smaller magnitude makes
            // it newer.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(days));
        }

        internal static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped so the server can bind
            // that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
