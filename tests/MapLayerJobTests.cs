/*
 * Checks map layers loaded from files through the layer manager, in host runs that share one data
 * folder. StartWms first runs a script that points the WMS pref at a local server, together with
 * any setup such as a survey that leaves a log to load. It then starts that server for the run
 * that follows. Tests split the output at each show echo and check the printed map objects and
 * fields. Layer files are written into the folder before the runs, and Grid builds 4 by 4 design
 * files.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Devices;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class MapLayerJobTests
    {
        /// <summary>
        /// Opens the layer manager and the add dialog. The script then appends a menu item id.
        /// </summary>
        private const string AddLayer = "click btnManageLayers\nclick btnAddLayer\nmenu ";

        [Fact]
        public void FileLayersAreDrawnToggledAndRemoved()
        {
            string dir = HostRun.NewDataDir();
            string kml = Path.Combine(dir, "a.kml"), png = Path.Combine(dir, "img.png"), pgw = Path.Combine(dir, "img.pgw"), wp = Path.Combine(dir, "wp.csv");
            // A KML file with one point and one line inside a folder.
            File.WriteAllText(kml, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><Placemark><Point><coordinates>-98.525,49.71,0</coordinates></Point></Placemark>" +
                "<Folder><Placemark><LineString><coordinates>-98.526,49.709 -98.524,49.711</coordinates></LineString></Placemark></Folder></Document></kml>");
            File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 10, 0, 0, 0, 20 });
            // A world file: pixel sizes of 0.0001 and -0.0001 degrees and an upper-left of
            // -98.526, 49.712. For the asserted 10x20 bitmap, the expected bounds sit half a pixel
            // in from that corner. West is -98.526 + 0.00005 and north is 49.712 - 0.00005,
            // spanning 0.001 by 0.002 degrees.
            File.WriteAllText(pgw, "0.0001\n0\n0\n-0.0001\n-98.526\n49.712\n");
            File.WriteAllText(wp, "49.7,-98.5,100,15\n49.7009,-98.5,110,15\n");
            // One GGA fix at 30.48 m, played briefly before leaving the simulator page.
            const string Fix = "menu menu_simulator_server\nclick btnNmea\ntype txtNmea $GPGGA,120000.00,4942.00000,N,09830.00000,W,4,10,0.7,30.48,M,0,M,,*00\n" +
                "type txtInterval 0.2\nclick btnStartSim\nwait 800\nback\n";
            // The survey of SimulatorSurveyJobTests logs fixes at 102.68, 105.36 and 108.041 ft, in
            // metres; loaded as a Raw XYZ layer they make the next survey's average. The KML layer
            // is turned off and on again, the image layer removed.
            string text;
            // The first run surveys the imported waypoints between the two toggles, leaving the
            // Survey log that the next run loads.
            using (StartWms(dir, Fix + "click btnToggle\nmenu menu_simulator_server\nclick btnWaypoint\nclick btnImportWaypoints\npick " + wp +
                "\ntype txtInterval 0.25\nclick btnStartSim\nback\nwait 2500\nclick btnToggle"))
            {
                // Single: the first run must have written exactly one survey log.
                string log = Directory.GetFiles(Path.Combine(dir, "sdcard", "CaltaNo", "Logs"), "Survey_*.xyz").Single();
                // The pgw and png files are picked in one step. The first checkBox@1 turns the KML
                // layer off and the later one turns it back on. The removed row is the image,
                // since show 2 has no GroundOverlay. The closing toggles run a survey whose
                // average uses the raw layer.
                text = HostRun.Run(Fix + AddLayer + "menu_kml\npick " + kml + "\nclick btnAddLayer\nmenu menu_image\npick " + pgw + " " + png +
                    "\nclick btnAddLayer\nmenu menu_raw\npick " + log + "\nclick checkBox@1\nback\nshow\n" +
                    "click btnManageLayers\nclick checkBox@1\nselect chkListFrag 2\nclick btnRemoveLayer\nback\nclick btnToggle\nclick btnToggle\nshow", dir);
            }
            string[] shows = text.Split("> show\n");
            // After the first show, the KML line and point are hidden while the image is still
            // drawn.
            Assert.Matches("map: Polyline 2 points, color #\\w+, width 10, z 0, hidden", shows[1]);
            Assert.Matches("map: Circle at lat/lng: \\(49.71,-98.525\\), radius 1 m, .*, hidden", shows[1]);
            Assert.Contains("map: GroundOverlay bitmap 10x20 over LatLngBounds{southwest=lat/lng: (49.70995,-98.52595), northeast=lat/lng: (49.71195,-98.52494999999999)}, visible", shows[1]);
            // The three raw log points appear as 0.3 m circles.
            Assert.Equal(3, Regex.Matches(shows[1], "map: Circle at lat/lng: \\(49.70(024|048|072)\\d+,-98.49999999999999\\), radius 0.3 m").Count);
            Assert.Matches("map: Polyline 2 points, color #\\w+, width 10, z 0, visible", shows[2]);
            Assert.Matches("map: Circle at lat/lng: \\(49.71,-98.525\\), radius 1 m, .*, visible", shows[2]);
            Assert.DoesNotContain("GroundOverlay", shows[2]);
            // (102.68 + 105.36 + 108.041) / 3 is 105.36 ft.
            Assert.Contains("txtAvgElevation TextView \"105.36 ft\"", shows[2]);
        }

        [Fact]
        public void LayerFilesAndTheWmsServerReadAlikeUnderACommaDecimalLocale()
        {
            string dir = HostRun.NewDataDir();
            string png = Path.Combine(dir, "img.png"), pgw = Path.Combine(dir, "img.pgw"), log = Path.Combine(dir, "log.xyz"), kml = Path.Combine(dir, "empty.kml"), xyzp = Path.Combine(dir, "cut.txt");
            File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 10, 0, 0, 0, 20 });
            File.WriteAllText(pgw, "0.0001\n0\n0\n-0.0001\n-98.526\n49.712\n");
            File.WriteAllText(log, "49.70024\t-98.5\t31.29693\n");
            File.WriteAllText(kml, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document></Document></kml>");
            File.WriteAllText(xyzp, "49.7100 -98.5250 100.25 99\n49.7103 -98.5247 100.25 99\n");
            // The app's threads take the default culture; the host's main thread outlives this
            // test, so its own culture is left alone.
            string text;
            try
            {
                // de-DE writes decimals with a comma, so the point-decimal layer files and the
                // server's numbers must still read correctly under it.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                using (StartWms(dir, ""))
                {
                    // wait 3000 gives the WMS tiles time to load before the first show.
                    text = HostRun.Run("wait 3000\nshow\n" + AddLayer + "menu_image\npick " + pgw + " " + png + "\nclick btnAddLayer\nmenu menu_raw\npick " + log
                        + "\nclick btnAddLayer\nmenu menu_kml\npick " + kml + "\nback\nshow\n" + AddLayer + "menu_design_with_elevation\npick " + xyzp + "\nback\ndialog neutral\nshow", dir);
                }
            }
            finally
            {
                // null sends new threads back to the system culture.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
            string[] shows = text.Split("> show\n");
            Assert.Contains("CameraPosition{target=lat/lng: (49.71000102937498,-98.525)", shows[1]);
            Assert.Matches("map: TileOverlay WmsOfflineTileProvider, visible, tile 14/3708/5577: 512x512, \\d+ bytes", shows[1]);
            Assert.Contains("map: GroundOverlay bitmap 10x20 over LatLngBounds{southwest=lat/lng: (49.70995,-98.52595), northeast=lat/lng: (49.71195,-98.52494999999999)}, visible", shows[2]);
            Assert.Contains("map: Circle at lat/lng: (49.70024,-98.5), radius 0.3 m", shows[2]);
            // The XYZP design frames the camera on its own points.
            Assert.Contains("CameraPosition{target=lat/lng: (49.71015", shows[3]);
            // The empty KML layer fails to frame the camera once, but a later update passes it.
            Assert.DoesNotContain("Unable to Load Layer", text.Substring(text.LastIndexOf("> click btnManageLayers", System.StringComparison.Ordinal)));
        }

        [Fact]
        public void DesignLayersImplementGradingAndAutoNudgePassesStepTheTarget()
        {
            string dir = HostRun.NewDataDir();
            string xyz = Path.Combine(dir, "design.txt"), xyzp = Path.Combine(dir, "cut.txt"), wp = Path.Combine(dir, "wp.csv");
            File.WriteAllText(xyz, Grid("101"));
            File.WriteAllText(xyzp, Grid("100.25 99"));
            // Two waypoints inside the grid, repeated while the simulator plays.
            File.WriteAllText(wp, "49.7101,-98.5249,100,1\n49.7106,-98.5249,100,1\n");
            // Fixes at 100 ft every 0.25 s for 7 s; a flat design at 101 ft, then a cut from
            // 100.25 to 99 ft taken 6 in (the default maximum cut) a pass.
            string text;
            using (StartWms(dir, ""))
            {
                text = HostRun.Run("menu menu_simulator_server\nclick btnWaypoint\nclick btnImportWaypoints\npick " + wp + "\ntype txtInterval 0.25\nclick btnStartSim\nback\nwait 400\n" +
                    AddLayer + "menu_design\npick " + xyz + "\nback\ndialog negative\nclick btnDitchToggle\nwait 1000\nshow\nclick btnDitchToggle\n" +
                    AddLayer + "menu_design_with_elevation\npick " + xyzp + "\nback\ndialog negative\nclick btnDitchToggle\nwait 1000\nshow\n" +
                    "click btnIncPass\nwait 1000\nshow\nmenu menu_simulator_server\nclick btnStopSim", dir);
            }
            string[] shows = text.Split("> show\n");
            // All 16 grid points are drawn as 0.3 m circles.
            Assert.Equal(16, Regex.Matches(shows[1], "map: Circle at lat/lng: .*, radius 0.3 m").Count);
            // i = 15 is row 3, column 3: 49.71 + 0.0003 and -98.525 + 0.0003.
            Assert.Contains("map: Circle at lat/lng: (49.7103,-98.5247), radius 0.3 m", shows[1]);
            Assert.Contains("txtFinalTargetElev TextView \"101 ft\"", shows[1]);
            Assert.Contains("drop_arrow_up_outer ImageView image=gguideArrowUp + 2\"", shows[1]);
            Assert.Contains("drop_arrow_down_inner ImageView image=gguideArrowDownEmpty + 2\"", shows[1]);
            Assert.Contains("map: TileOverlay HeatmapTileProvider, visible", shows[2]);
            Assert.Contains("txtNudgePass TextView \"1\"", shows[2]);
            // Pass 1 takes 6 in off the 100.25 ft top, giving 99.75 ft. Against the 100 ft fix,
            // that is the -3 in offset.
            Assert.Contains("txtCurrentTargetElev TextView \"99.75 ft\"", shows[2]);
            Assert.Contains("txtFinalTargetElev TextView \"99 ft\"", shows[2]);
            Assert.Contains("txtOffset TextView \"-3 in\"", shows[2]);
            Assert.Contains("drop_arrow_down_inner ImageView image=gguideArrowDown + 2\"", shows[2]);
            Assert.Contains("drop_arrow_down ImageView image=gguideArrowDownEmpty + 2\"", shows[2]);
            Assert.Contains("txtNudgePass TextView \"2\"", shows[3]);
            // One more pass takes 1 ft in all off 100.25 ft.
            Assert.Contains("txtCurrentTargetElev TextView \"99.25 ft\"", shows[3]);
            Assert.Contains("drop_arrow_down_outer ImageView image=gguideArrowDown + 2\"", shows[3]);
        }

        /// <summary>
        /// Runs the script in a first host run that points the built-in WMS layer at a stand-in,
        /// then starts the stand-in for the runs that follow.
        /// </summary>
        private static WmsServer StartWms(string dir, string script)
        {
            // The port is chosen before the first run, so the stored URL and the server agree.
            int port = ServerJobsTests.FreePort();
            HostRun.Run("pref pref_WmsServerUrl http://127.0.0.1:" + port + "/geoserver/ows\n" + script, dir);
            // One layer with its west, south, east and north bounds. TextWriter.Null drops the
            // server's own output.
            var server = new WmsServer(port, new[] { ("CaltaNo_IDM", -98.53, 49.70, -98.52, 49.72) }, TextWriter.Null);
            server.Start();
            return server;
        }

        /// <summary>
        /// A design of 4 by 4 points 0.0001 degrees apart, each line ending in the values given.
        /// </summary>
        private static string Grid(string values)
        {
            // i / 4 picks the row and i % 4 the column. For example, i = 6 gives 49.7101 -98.5248.
            return string.Concat(Enumerable.Range(0, 16).Select(i => (49.71 + i / 4 * 0.0001).ToString("0.0000") + " " + (-98.525 + i % 4 * 0.0001).ToString("0.0000") + " " + values + "\n"));
        }
    }
}
