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
            string text = HostRun.Run("menu action_settings\npref pref_GpsToBladeHeight 12\n" +
                "pref pref_ListMeasureSystem Metric\nback\ndialog positive\n" + Fix, dir);
            string back = HostRun.After(text, "back");
            Assert.Contains("message: \"Changing the Measurement System requires App to be restarted, Would you like to exit now?\"", back);
            string shown = HostRun.After(text, "show");
            Assert.Contains("txtElev TextView \"99 ft\"", shown);
            Assert.Contains("lblSpeed TextView \"Speed(MPH)\"", shown);

            shown = HostRun.After(HostRun.Run(Fix, dir), "show");
            Assert.Contains("txtElev TextView \"30.36 m\"", shown);
            Assert.Contains("lblSpeed TextView \"Speed(KPH)\"", shown);
        }
    }
}
