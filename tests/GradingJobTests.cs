/*
 * Drives the app through the Android host with typed scripts and checks the grading page's screen
 * state, its hold toasts and the ditch log it writes. The first test feeds one simulated NMEA fix,
 * then grades toward an elevation target and then a grade target over the same waypoint run. It
 * reads the screen from two show commands and the log from the data folder. The second test checks
 * that an arrow unit chosen in the long-press dialog is shown when the dialog opens again.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class GradingJobTests
    {
        [Fact]
        public void GradingGuidesToTheTargetInElevationAndGradeModeAndLogsTheTrack()
        {
            // A fresh data folder, so the log folder holds only this run's files.
            string dir = HostRun.NewDataDir();
            string csv = Path.Combine(dir, "wp.csv");
            File.WriteAllText(csv, "49.7,-98.5,100,15\n49.7009,-98.5,100,15\n");
            // Used for both gradings: it imports the two waypoints, plays them at 0.25 and waits
            // while they run.
            string run = "menu menu_simulator_server\nclick btnWaypoint\nclick btnImportWaypoints\npick " + csv + "\n" +
                "type txtInterval 0.25\nclick btnStartSim\nback\nwait 1500\n";
            // One fix at 100 ft is the start; each run of the waypoints then sends three fixes at
            // 100 ft, 88 ft apart, the last 264 ft from the start.
            string text = HostRun.Run("menu menu_simulator_server\nclick btnNmea\n" +
                "type txtNmea $GPGGA,120000.00,4942.00000,N,09830.00000,W,4,10,0.7,30.48,M,0,M,,*00\n" +
                "type txtInterval 0.2\nclick btnStartSim\nwait 800\nback\nclick btnNext\n" +
                "type edtTarget 99.5\nclick btnDitchToggle\nclick btnIncDepth\n" + run + "show\n" +
                "click btnResetDitch\nclick btnResetDitch\nclick btnResetDitch\nclick btnDitchToggle\n" +
                "check swtTarget on\nclick toggleDown\ntype edtTarget 2\nclick btnDitchToggle\nclick btnResetDitch\n" + run +
                "click btnDitchToggle\nshow", dir);
            // Element 0 is the output before the first show, so shows[1] and shows[2] hold what
            // follows each show.
            string[] shows = text.Split("> show\n");
            Assert.Contains("btnDitchToggle Button \"Stop Grading\"", shows[1]);
            Assert.Contains("btnResetDitch Button \"Hold\"", shows[1]);
            Assert.Contains("btnRaiseGrader Button \"Raise\"\n", shows[1]);
            Assert.Contains("edtTarget EditText \"99.5\" enabled=false", shows[1]);
            Assert.Contains("txtNudgeOffset TextView \"-2 in\"", shows[1]);
            // The 99.5 ft target is 6 in below the 100 ft start, and one depth step adds the -2 in
            // nudge, giving -8 in. 100 ft less 8 in is the 99.333 ft current target.
            Assert.Contains("txtOffset TextView \"-8 in\"", shows[1]);
            Assert.Contains("txtInitialElev TextView \"100 ft\"", shows[1]);
            Assert.Contains("txtCurrentElev TextView \"100 ft\"", shows[1]);
            Assert.Contains("txtCurrentTargetElev TextView \"99.333 ft\"", shows[1]);
            Assert.Contains("txtFinalTargetElev TextView \"99.5 ft\"", shows[1]);
            Assert.Contains("txtDistanceTravelled TextView \"264 ft\"", shows[1]);
            // Starts the text at the first Reset press: that press disables commands and the
            // second enables them.
            string hold = HostRun.After(text, "click btnResetDitch");
            Assert.StartsWith("> click btnResetDitch\ntoast: wrn:Disabling commands to Hardware Controller\n" +
                "> click btnResetDitch\ntoast: inf:Enabling commands to Hardware Controller\n", hold);
            // Held when stopped, the next grading holds at the first press.
            Assert.Matches("toast: inf:Auto Grading Started\n([^>].*\n)*> click btnResetDitch\n([^>].*\n)*toast: wrn:Disabling", text);
            Assert.Contains("swtTarget Switch \"Grade(%)\" checked", shows[2]);
            // A 2% grade over the 264 ft travelled is 5.28 ft, so the final target is 94.72 ft.
            // The -2 in nudge gives a current target of 94.553 ft and an offset of 63.36 + 2 =
            // 65.36 in below.
            Assert.Contains("txtOffset TextView \"-65.36 in\"", shows[2]);
            Assert.Contains("txtCurrentTargetElev TextView \"94.553 ft\"", shows[2]);
            Assert.Contains("txtFinalTargetElev TextView \"94.72 ft\"", shows[2]);
            // Single: both gradings write into one Ditch log.
            string log = Directory.GetFiles(Path.Combine(dir, "sdcard", "CaltaNo", "Logs"), "Ditch_*.xyz").Single();
            // Each tab-separated value is parsed and rewritten with five decimals, so the
            // comparison doesn't depend on the log's number format.
            string[] points = File.ReadAllLines(log).Select(l => string.Join(" ", l.Split('\t').Select(v => double.Parse(v).ToString("0.00000")))).ToArray();
            // Three fixes per waypoint run, all at 30.48 m, which is 100 ft. The run is logged
            // twice.
            string[] pass = { "49.70024 -98.50000 30.48000", "49.70048 -98.50000 30.48000", "49.70072 -98.50000 30.48000" };
            Assert.Equal(pass.Concat(pass), points);
        }

        [Fact]
        public void AnArrowsUnitSetOnTheGradingPageIsKept()
        {
            // A long press opens the arrow-unit dialog, the seek bar moves to 5 and the dialog is
            // confirmed. A second long press must then show the new unit.
            string text = HostRun.Run("click btnNext\nlongclick drop_arrow_up\nprogress SeekBar 5\ndialog positive\nlongclick drop_arrow_up");

            Assert.Contains("dialog: \"Set Arrow Units: 2 Inch\"", text);
            // After limits the check to the output that follows the confirmation.
            Assert.Contains("dialog: \"Set Arrow Units: 5 Inch\"", HostRun.After(text, "dialog positive"));
        }
    }
}
