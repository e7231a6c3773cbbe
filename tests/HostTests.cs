using System;
using System.IO;
using Android.App;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class HostTests
    {
        [Fact]
        public void HostStartsTheAppAndRunsTypedCommands()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "caltano-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", dataDir);
            Environment.SetEnvironmentVariable("CALTANO_SCREEN", null);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader("show\nclick btnNext\nshow\nclick nothere\nquit\n"));
                Console.SetOut(output);
                AndroidHost.Run(typeof(CaltaNo.MainActivity2).Assembly, new string[0]);
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }

            string text = output.ToString();
            int grading = text.IndexOf("> click btnNext", StringComparison.Ordinal);
            Assert.True(grading > 0, text);
            string start = text.Substring(0, grading);
            string after = text.Substring(grading);
            Assert.Contains("activity: MainActivity2", start);
            Assert.Contains("  txtStatus TextView \"Not connected\"", start);
            Assert.Contains("btnNext Button \"Grading Mode\"", start);
            Assert.Contains("GpsStatFrag LinearLayout fragment=GpsStatFragment", start);
            Assert.Contains("txtNoSatellites TextView", start);
            Assert.Contains("viewSwitcher ViewSwitcher displayed=0", start);
            Assert.Contains("surveyFragTablet LinearLayout fragment=SurveyModeFragment", start);
            Assert.Contains("surveyFragLarge LinearLayout gone", start);
            Assert.Contains("mapFrag LinearLayout fragment=MapModeFragment", start);
            Assert.Contains("menu:\n  mnu_connect_bt: Connect GNSS (Bluetooth)", start.Replace("\r\n", "\n"));
            Assert.Contains("  action_settings: Settings", start);
            Assert.Contains("viewSwitcher ViewSwitcher displayed=1", after);
            Assert.Contains("surveyFragLarge LinearLayout fragment=DitchModeFragment", after);
            Assert.Contains("btnDitchToggle Button \"Start Grading\" enabled=false", after);
            Assert.Contains("host: unknown id nothere", after);
            Assert.Contains("host: no activity left", after);
        }
    }
}
