/*
 * Runs the whole app through HostRun with a script of menu, preference, click, type, wait and show
 * lines. It checks the screen text, toasts and what the device programs from Devices logged. Show
 * dumps each view as name, type and quoted text, and HostRun.After keeps the output that follows a
 * given step. The Bluetooth tests pass a device entry of name, address and port, so the app
 * reaches a GnssReceiver or an unused port. The Wi-Fi tests start a controller through
 * OnControllerPort and compare its log with the commands grading sends.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Devices;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class DeviceJobsTests
    {
        /// <summary>
        /// Every device here follows this one path, so all fixes start from the same position.
        /// </summary>
        private static readonly DevicePath East = new DevicePath(49.7107, -98.5268, 250, 90, 3);

        [Fact]
        public void BluetoothReceiverFillsTheGnssPanelAndTheSurveyUntilItStops()
        {
            // The receiver picks its own port, which is passed to the app in the device entry. Its
            // Dispose is handed to HostRun to end the link during the run, and the checks after
            // "wait 6500" expect the app to have seen it go.
            var receiver = new GnssReceiver(0, East, 200, 4, 14, 0.8, TextWriter.Null);
            receiver.Start();
            // The fix arrives as 820.21 ft. With the 12 set here the panel shows 1 ft less, 819.21
            // ft, which is checked below.
            string text = HostRun.Run("menu action_settings\npref pref_GpsToBladeHeight 12\nback\n"
                + "menu mnu_connect_bt\nwait 1000\nshow\nselect list 0\nwait 2500\nshow\nwait 300\nshow\nwait 300\nshow\nwait 300\nshow\nclick btnToggle\nwait 2000\nclick btnToggle\nshow\n"
                + "# stop\nwait 6500\nshow", null, "large", "Receiver|00:11:22:33:44:55|" + receiver.Port, receiver.Dispose);

            // The device list shows name and address on two lines.
            Assert.Contains("text1 TextView \"Receiver\\n00:11:22:33:44:55\"", text);
            Assert.Contains("txtStatus TextView \"Connected to: Receiver\"", text);
            foreach (string shown in new[] { "txtGpsValid TextView \"True\"", "txtFixQuality TextView \"RTK\"", "txtLat TextView \"49.710", "txtLong TextView \"-98.52",
                "txtElev TextView \"819.21 ft\"", "txtSpeed TextView \"6.71\"", "txtCourse TextView \"90.00\"", "txtNoSatellites TextView \"14\"", "txtFinalElevation TextView \"819.21 ft\"" })
            {
                Assert.Contains(shown, text);
            }
            // The panel shows only the fix with the antenna height taken off.
            Assert.DoesNotContain("txtElev TextView \"820.21 ft\"", text);
            // The lost-link checks look only at output after the long wait, so earlier lines
            // cannot satisfy them.
            string stopped = text.Substring(text.IndexOf("> wait 6500", StringComparison.Ordinal));
            Assert.Contains("toast: err:GNSS connection lost or disconnected", stopped);
            // Output is cut after the first toggle's wait, so the toast must come from the second
            // btnToggle click, which ends the connection.
            Assert.Contains("toast: inf:Device connection Terminated", HostRun.After(text, "wait 2000"));
            Assert.Contains("txtGpsValid TextView \"False\"", stopped);
            Assert.Contains("txtStatus TextView \"Not connected\"", stopped);
            Assert.Contains("mnu_connect_bt: Connect\n", stopped);
        }

        [Fact]
        public void BluetoothDeviceThatDoesNotAnswerLeavesTheAppNotConnected()
        {
            // FreePort gives a port with nothing listening, so the connection attempt fails.
            string text = HostRun.Run("menu mnu_connect_bt\nwait 500\nselect list 0\nwait 1500\nshow", null, null, "Receiver|00:11:22:33:44:55|" + ServerJobsTests.FreePort());

            Assert.Contains("toast: inf:Unable to connect device", text);
            Assert.Contains("txtStatus TextView \"Not connected\"", HostRun.After(text, "show"));
        }

        [Fact]
        public void PacketControllerFillsTheGnssPanelAndTakesTheGradingCommands()
        {
            var log = new StringWriter();
            using var controller = OnControllerPort(() => new GradeController(2000, East, 250, 600, log));
            string text = HostRun.Run("pref pref_UseAlrenoHw false\npref pref_ControllerIp 127.0.0.1\nmenu mnu_connect_wifi\nwait 5000\nshow\n" + Grading + "menu mnu_connect_wifi\nwait 500\nshow");

            Assert.Contains("txtGpsValid TextView \"True\"", text);
            Assert.Contains("txtFixQuality TextView \"RTK\"", text);
            Assert.Contains("txtCourse TextView \"89.99\"", text);
            // The last "Not connected" must follow the last connect menu step, which shows the
            // disconnect took effect. On failure the whole output is shown as the message.
            Assert.True(text.LastIndexOf("Not connected", StringComparison.Ordinal) > text.LastIndexOf("> menu mnu_connect_wifi", StringComparison.Ordinal), text);
            string received = log.ToString();
            // Contains does not check order. Typing 2 in edtTarget shows up as a set point of 24
            // in, which is 2 ft in inches.
            foreach (string line in new[] { "LOCK", "device info", "read 2002", "set 2004 raise sensitivity 5", "set 2005 lower sensitivity 5", "set 2009 presets min 250 max 600",
                "set 2003 implement action 2 (raise)", "set 2003 implement action 1 (manual stop)", "set 2003 implement action 3 (lower)", "set 2003 implement action 4 (target)", "set 2006 set point 24 in",
                "set 2003 implement action 0 (stop)", "connection closed by the app" })
            {
                Assert.Contains("controller: " + line, received);
            }
            // Stop Grading sends STOP twice; after Disconnect the controller is not connected again.
            Assert.Equal(2, Regex.Matches(received, "implement action 0 \\(stop\\)").Count);
            // Single fails if the app connected twice or reconnected after Disconnect.
            Assert.Single(Regex.Matches(received, "controller: connected from"));
        }

        [Fact]
        public void TextControllerSendsFixesAndItsVersionAndTakesTheGradingCommands()
        {
            var log = new StringWriter();
            using var controller = OnControllerPort(() => new AlrenoController(2000, East, 300, "rtk", "1.7", "Alreno", log));
            // menu_firmware opens the screen that shows the version, and back returns to the main
            // screen before grading starts.
            string text = HostRun.Run("pref pref_AlrenoControllerIp 127.0.0.1\nmenu mnu_connect_wifi\nwait 1500\nshow\nmenu menu_firmware\nback\n" + Grading + "wait 1000\nmenu mnu_connect_wifi\nwait 500\nshow");

            Assert.Contains("txtGpsValid TextView \"True\"", text);
            Assert.Contains("txtFixQuality TextView \"RTK\"", text);
            Assert.Contains("txtSpeed TextView \"6.71\"", text);
            Assert.Contains("txFirmwareVersion TextView \"1.7\"", text);
            Assert.True(text.LastIndexOf("Not connected", StringComparison.Ordinal) > text.LastIndexOf("> menu mnu_connect_wifi", StringComparison.Ordinal), text);
            string received = log.ToString();
            // These are the same grading steps as in the packet test, sent as text commands. The 2
            // ft target appears again as 24 in in 1,4,24.
            foreach (string command in new[] { "3,5", "2,5", "4,250,600", "5,1,0,0", "0,2", "0,1", "0,3", "1,4,24", "1,0,0" })
            {
                Assert.Contains("alreno: command " + command + Environment.NewLine, received);
            }
            Assert.Contains("alreno: connection closed by the app", received);
        }

        [Fact]
        public void GradingHoldsTheControllerWhileTheFixIsNotRtkFixed()
        {
            var log = new StringWriter();
            using var controller = OnControllerPort(() => new AlrenoController(2000, East, 300, "floatrtk", "1.7", "Alreno", log));
            // The controller reports "floatrtk", not an RTK fix, so starting the ditch must not
            // drive the controller.
            string text = HostRun.Run("pref pref_AlrenoControllerIp 127.0.0.1\nmenu mnu_connect_wifi\nwait 1500\nclick btnNext\ntype edtTarget 2\nclick btnDitchToggle\nwait 1500\nshow");

            // The app warns by sound and toast and relabels the reset button. It sends only the
            // stop command 1,0,0 and never a target command 1,4.
            Assert.Contains("sound: nortk", text);
            Assert.Contains("toast: wrn:Disabling commands to Hardware Controller", text);
            Assert.Contains("btnResetDitch Button \"Release\"", text);
            Assert.Contains("alreno: command 1,0,0", log.ToString());
            Assert.DoesNotContain("alreno: command 1,4,", log.ToString());
        }

        /// <summary>
        /// Moves to the next screen, holds raise and then lower for 200 ms each, types a 2 ft
        /// target, and starts and stops the ditch 1.5 s apart.
        /// </summary>
        private const string Grading = "click btnNext\nwait 300\npress btnRaiseGrader\nwait 200\nrelease btnRaiseGrader\nwait 200\npress btnLowerGrader\nwait 200\nrelease btnLowerGrader\n"
            + "type edtTarget 2\nclick btnDitchToggle\nwait 1500\nclick btnDitchToggle\nwait 1500\n";

        /// <summary>
        /// Starts a stand-in on the app's fixed controller port, waiting while another run holds it.
        /// </summary>
        internal static T OnControllerPort<T>(Func<T> create) where T : TcpDevice
        {
            // Every attempt creates a new device. Attempts 0 to 59 retry one second apart; at
            // attempt 60 the filter is false and the SocketException reaches the test.
            for (int attempt = 0; ; attempt++)
            {
                T device = create();
                try
                {
                    device.Start();
                    return device;
                }
                catch (SocketException) when (attempt < 60)
                {
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
