/*
 * Host tests showing that the GPS-to-blade height takes effect at once while a measurement-system
 * change applies only after a restart. The Fix script runs the simulator on one GGA sentence and
 * shows the screen.
 */
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class SettingsJobTests
    {
        /// <summary>
        /// One NMEA fix at 30.48 m (100 ft), shown on the GNSS panel.
        /// </summary>
        private const string Fix = "menu menu_simulator_server\nclick btnNmea\n" +
            "type txtNmea $GPGGA,120000.00,4942.00000,N,09830.00000,W,4,10,0.7,30.48,M,0,M,,*00\n" +
            "type txtInterval 1\nclick btnStartSim\nwait 1400\nclick btnStopSim\nback\nshow";

        [Fact]
        public void SettingsReloadTheBladeHeightAtOnceAndTheUnitsAfterARestart()
        {
            string dir = HostRun.NewDataDir();
            // Blade height 12 (12 cm per the comment below) and metric units are set; the dialog
            // asks for a restart.
            string text = HostRun.Run("menu action_settings\npref pref_GpsToBladeHeight 12\n" +
                "pref pref_ListMeasureSystem Metric\nback\ndialog positive\n" + Fix, dir);
            string back = HostRun.After(text, "back");
            Assert.Contains("message: \"Changing the Measurement System requires App to be restarted, Would you like to exit now?\"", back);
            string shown = HostRun.After(text, "show");
            // The height is applied at once, still in feet: 30.48 m less 12 cm is shown as "99
            // ft".
            Assert.Contains("txtElev TextView \"99 ft\"", shown);
            Assert.Contains("lblSpeed TextView \"Speed(MPH)\"", shown);

            // A second run on the same directory now shows metric units.
            text = HostRun.Run(Fix + "\nmenu menu_simulator_server\nclick btnWaypoint\n" +
                "type txtSimLat 49.7\ntype txtSimLng -98.5\ntype txtSimElev 100\ntype txtSimSpeed 10\nclick btnAddSimWaypoint\n" +
                "type txtSimLat 49.70005\ntype txtSimElev 101\nclick btnAddSimWaypoint\nclick btnStartSim\nwait 1400\nback\nshow", dir);
            // shows[1] is the output after the first show and shows[2] after the second; 30.48 −
            // 0.12 = 30.36 m.
            string[] shows = text.Split("> show\n");
            Assert.Contains("txtElev TextView \"30.36 m\"", shows[1]);
            Assert.Contains("lblSpeed TextView \"Speed(KPH)\"", shows[1]);
            // 1 m up over 5.56 m: the one fix, 4.47 m along (10 mph for 1 s), is 0.804 m up,
            // less the 12 cm antenna height.
            Assert.Contains("txtElev TextView \"100.684 m\"", shows[2]);
        }
    }
}
