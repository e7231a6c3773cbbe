/*
 * Drives the app through scripted host runs of the GNSS simulator, then checks the printed screens
 * and the survey log for what reaches the GNSS panel and the survey readout. Each script is a list
 * of commands separated by newlines. Its output is split on the echoed show command, so each part
 * holds one screen and the commands echoed after it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with other classes in the
    /// same collection.
    /// </summary>
    [Collection("Host")]
    public class SimulatorSurveyJobTests
    {
        [Fact]
        public void TypedImportedAndNmeaFixesReachTheGnssPanel()
        {
            string dir = HostRun.NewDataDir();
            string csv = Path.Combine(dir, "wp.csv"), headed = Path.Combine(dir, "headed.csv");
            // With no header line, each line is latitude, longitude, elevation in ft and speed,
            // the same order the waypoint fields are typed in.
            File.WriteAllText(csv, "49.8,-98.6,200,20\n49.8001,-98.6,202,20\n");
            File.WriteAllText(headed, "lat,lng,elev,speed\n49.8,-98.6,200,20\n49.8001,-98.6,202,20\n");
            // Each leg is a little longer than one fix apart, so each run sends one fix. An empty
            // interval, and a file with a header line, do not start.
            string text = HostRun.Run("menu menu_simulator_server\nclick btnWaypoint\nclick btnClearWaypoints\n" +
                "type txtSimLat 49.7\ntype txtSimLng -98.5\ntype txtSimElev 100\ntype txtSimSpeed 10\nclick btnAddSimWaypoint\n" +
                "type txtSimLat 49.70005\ntype txtSimElev 101\nclick btnAddSimWaypoint\nback\nmenu menu_simulator_server\n" +
                "type txtInterval\nclick btnStartSim\n" +
                "type txtInterval 1\nclick btnStartSim\nwait 1400\nclick btnStopSim\nshow\n" +
                "back\nmenu menu_simulator_server\nclick btnStartSim\nwait 1400\nclick btnStopSim\nshow\n" +
                "click btnImportWaypoints\npick " + headed + "\nclick btnStartSim\n" +
                "click btnImportWaypoints\npick " + csv + "\nclick btnStartSim\nwait 1400\nclick btnStopSim\nshow\n" +
                "click btnNmea\ntype txtNmea $GPGGA,120000.00,4945.00000,N,09845.00000,W,4,10,0.7,61,M,0,M,,*00\n" +
                "click btnStartSim\nwait 1400\nclick btnStopSim\nshow", dir);
            // Four shows give five parts. Part 0 is everything before the first screen, and part n
            // starts with the nth screen followed by the commands run before the next one.
            string[] shows = text.Split("> show\n");
            Assert.Equal(5, shows.Length);
            // The empty interval is rejected before the first screen, so its error lands in part
            // 0.
            Assert.Contains("toast: err:GPS interval (seconds) must be specify and greater then 0.", shows[0]);
            // The headed file is imported after the second screen, so its warning lands in part 2.
            Assert.Contains("toast: wrn:Waypoint needs Latitude,Longitude,Elevation and Speed must be provided", shows[2]);
            Assert.DoesNotContain("Oops", text);
            Assert.Contains("txtWaypoints TextView \"49.7,-98.5,100,10\\n49.70005,-98.5,101,10\\n\"", shows[1]);
            Assert.Contains("txtGpsValid TextView \"True\"", shows[1]);
            Assert.Contains("txtFixQuality TextView \"RTK\"", shows[1]);
            // The single fix falls about 0.804 of the way along the first leg: 49.7 + 0.804 x
            // 0.00005 is 49.70004, and 100 + 0.804 x 1 ft is 100.804 ft.
            Assert.Contains("txtLat TextView \"49.70004\"", shows[1]);
            Assert.Contains("txtElev TextView \"100.804 ft\"", shows[1]);
            Assert.Contains("txtSpeed TextView \"10.00\"", shows[1]);
            // Reopened, the simulator lists its waypoints as they are typed, and Start reads them.
            Assert.Contains("txtWaypoints TextView \"49.7,-98.5,100,10\\n49.70005,-98.5,101,10\\n\"", shows[2]);
            Assert.DoesNotContain("Exception", shows[2]);
            // The imported leg is twice as long at twice the speed, so the fix again sits 0.804
            // along it: 200 + 0.804 x 2 ft is 201.608 ft.
            Assert.Contains("txtLat TextView \"49.80008\"", shows[3]);
            Assert.Contains("txtLong TextView \"-98.60000\"", shows[3]);
            Assert.Contains("txtElev TextView \"201.608 ft\"", shows[3]);
            Assert.Contains("txtSpeed TextView \"20.00\"", shows[3]);
            // The NMEA sentence's 4945.00000 N and 09845.00000 W are 49 and 98 degrees plus 45
            // minutes, and its 61 m altitude is 200.131 ft.
            Assert.Contains("txtLat TextView \"49.75000\"", shows[4]);
            Assert.Contains("txtLong TextView \"-98.75000\"", shows[4]);
            Assert.Contains("txtElev TextView \"200.131 ft\"", shows[4]);
        }

        [Fact]
        public void SurveyReadsOutAndLogsTheFixesBetweenStartAndStop()
        {
            string dir = HostRun.NewDataDir();
            string csv = Path.Combine(dir, "wp.csv");
            File.WriteAllText(csv, "49.7,-98.5,100,15\n49.7009,-98.5,110,15\n");
            // One fix at 100 ft starts the survey; the waypoints then send three fixes 88 ft apart
            // on a 10 ft rise over 328 ft.
            string text = HostRun.Run("menu menu_simulator_server\nclick btnNmea\n" +
                "type txtNmea $GPGGA,120000.00,4942.00000,N,09830.00000,W,4,10,0.7,30.48,M,0,M,,*00\n" +
                "type txtInterval 0.2\nclick btnStartSim\nwait 800\nback\nclick btnToggle\n" +
                "menu menu_simulator_server\nclick btnWaypoint\nclick btnImportWaypoints\npick " + csv + "\n" +
                "type txtInterval 0.25\nclick btnStartSim\nback\nwait 2500\nclick btnToggle\nshow\nclick btnReset\nshow", dir);
            // Part 1 is the readout after the survey stops, and part 2 is the readout after Reset.
            string[] shows = text.Split("> show\n");
            Assert.Contains("btnToggle Button \"Start Survey\"", shows[1]);
            Assert.Contains("txtInitialElevation TextView \"100 ft\"", shows[1]);
            // Fixes at 88, 176 and 264 ft along the leg rise about 2.68 ft each, ending at 108.041
            // ft. Then 8.041 / 264 x 100 gives the 3.046 gradient, and 105.36 ft is the mean of
            // the three waypoint fixes, not counting the 100 ft start.
            Assert.Contains("txtFinalElevation TextView \"108.041 ft\"", shows[1]);
            Assert.Contains("txtElevationChange TextView \"8.041 ft\"", shows[1]);
            Assert.Contains("txtDistance TextView \"264 ft\"", shows[1]);
            Assert.Contains("txtGradient TextView \"3.046\"", shows[1]);
            Assert.Contains("txtAvgElevation TextView \"105.36 ft\"", shows[1]);
            Assert.Contains("map: Marker \"Elevation105.36 ft\"", shows[1]);
            Assert.Contains("txtInitialElevation TextView \"-\"", shows[2]);
            Assert.Contains("txtGradient TextView \"-\"", shows[2]);
            Assert.Contains("btnSmartSlope Button \"Smart Slope\" enabled=false", shows[2]);
            // Exactly one survey log must exist under the data directory's sdcard/CaltaNo/Logs
            // folder.
            string log = Directory.GetFiles(Path.Combine(dir, "sdcard", "CaltaNo", "Logs"), "Survey_*.xyz").Single();
            // Each tab-separated value is reformatted to five decimals, so the comparison does not
            // depend on how the log writes numbers.
            string[] points = File.ReadAllLines(log).Select(l => string.Join(" ", l.Split('\t').Select(v => double.Parse(v).ToString("0.00000")))).ToArray();
            // Each line is latitude, longitude and elevation in metres, where 31.29693 m is about
            // 102.68 ft. The 100 ft starting fix is not logged.
            Assert.Equal(new[] { "49.70024 -98.50000 31.29693", "49.70048 -98.50000 32.11386", "49.70072 -98.50000 32.93079" }, points);
        }
    }
}
