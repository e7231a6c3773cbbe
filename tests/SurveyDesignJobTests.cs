using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that work from a survey taken with the GNSS simulator: the Smart Slope design
    /// implemented with its slope graph, the height calibration against the implemented design,
    /// and the large screen's tabs that Implement reaches.
    /// </summary>
    [Collection("Host")]
    public class SurveyDesignJobTests
    {
        /// <summary>
        /// Waypoints (latitude, longitude, elevation in ft, speed in mph) of a level approach: at
        /// the simulator's 0.05 s interval, one fix at 100 ft, south of the survey's leg.
        /// </summary>
        private const string Approach = "49.71,-98.52,100,1\n49.7101,-98.52,100,1\n";

        /// <summary>
        /// A 109.45 ft leg due north rising 10 ft: at the 0.05 s interval the simulator gives a fix
        /// every 14.67 ft, seven fixes from 101.34 ft to 109.381 ft, 88 ft apart end to end.
        /// </summary>
        private const string Rise = "49.7101,-98.52,100,0.5\n49.7104,-98.52,110,0.5\n";

        /// <summary>
        /// Two fixes at 110 ft past the survey's end.
        /// </summary>
        private const string Beyond = "49.7104,-98.52,110,0.5\n49.7105,-98.52,110,0.5\n";

        /// <summary>
        /// Applies the design and implements it with manual nudge.
        /// </summary>
        private const string Implement = "click btnApplySlope\nclick btnImplementSlope\ndialog positive\n";

        private readonly string _DataDir = HostRun.NewDataDir();

        [Fact]
        public void SmartSlopeDesignsFromTheSurveyAndImplementsTheGradeDrawnWithAnchors()
        {
            string text = HostRun.Run(SurveyAndGenerate()
                + "type edtMinGradient -\nclick btnGenerate\ntype edtMinGradient 0.1\ntype edtDepthGuidance\nclick btnGenerate\ntype edtDepthGuidance 0\n"
                + "click btnGradeEditor\nclick btnStartCustomGrade\nclick btnAddAnchor\nclick btnAddAnchor\n"
                + "click btnAddAnchor\npress PlotView 600 500\nrelease PlotView 600 500\n"
                + "click btnAddAnchor\npress PlotView 1800 500\nrelease PlotView 1800 500\n"
                + "click btnStartCustomGrade\nshow\n" + Implement + "show\nclick btnDitchToggle\n"
                + Drive("start", Approach, 500) + "show\n" + Drive("end", Beyond, 500) + "show\n", _DataDir);

            // Single grade, 0.1 % up from the first fix: the ground ends 8.041 - 0.088 = 7.953 ft
            // above it, so the cut is 1/2 x 88 ft x 7.953 ft over the 10 ft swath, 3499 ft³.
            string design = ScreenAfter(text, "click btnGenerate");
            Assert.Contains("imgSlopeSolution ImageView image=grnCheckMark", design);
            Assert.Contains("lblVolume TextView \"129.60 yd³\"", design);
            // A partly typed gradient or an empty depth generates nothing.
            Assert.Equal(2, Regex.Matches(text, "toast: wrn:Gradient and Depth Guidance must be numbers").Count);
            Assert.DoesNotContain("Oops", text);

            // Two anchors at one height give a level grade, which replaces the design and its cut.
            string custom = ScreenAfter(text, "release PlotView 1800 500");
            Assert.Contains("LineSeries \"User-Grade Profile\": 2 points", custom);
            Assert.Matches("lblVolume TextView \"[0-9.]+ yd³\"", custom);
            Assert.DoesNotContain("129.60", custom);

            string implemented = ScreenAfter(text, "dialog positive");
            Assert.Contains("toast: inf:Implementing Survey...", HostRun.After(text, "dialog positive"));
            Assert.Contains("viewSwitcher ViewSwitcher displayed=1", implemented);
            Assert.Contains("edtTarget EditText \"\" enabled=false", implemented);
            Assert.Contains("layout_graph_profile LinearLayout\n", implemented);
            Assert.Contains("LineSeries \"Terrain Profile\": 7 points\n", implemented);
            Assert.Contains("LineSeries \"Slope-IQ Profile\": 2 points\n", implemented);

            // Grading before the survey's start and past its end aims at the same level.
            double start = Target(ScreenAfter(text, "pick " + Path.Combine(_DataDir, "start.csv")));
            string end = ScreenAfter(text, "pick " + Path.Combine(_DataDir, "end.csv"));
            Assert.Contains("txtCurrentElev TextView \"110 ft\"", end);
            Assert.Equal(start, Target(end));
            Assert.InRange(start, 101.34, 109.381);
        }

        [Fact]
        public void HeightCalibrationSavesTheReceiverHeightAboveTheImplementedDesign()
        {
            string text = HostRun.Run(SurveyAndGenerate() + Implement + "menu menu_calibration_height\n"
                + Drive("calibrate", Beyond, 1000) + "show\nclick btnSet\nmenu action_settings\nshow\n", _DataDir);

            // Past its end the design is at its last point, 0.1 % up from 101.34 ft over 88 ft:
            // 101.428 ft, so the receiver reading 110 ft is 8.572 ft (102.863 in) high.
            string dialog = ScreenAfter(text, "pick " + Path.Combine(_DataDir, "calibrate.csv"));
            Assert.Contains("lblCurrentElevation TextView \"110 ft\"", dialog);
            Assert.Contains("txtSurveyElevation EditText \"101.428 ft\" enabled=false", dialog);
            Assert.Contains("lblCalibrationFactor TextView \"102.863 in\"", dialog);
            Assert.Contains("toast: inf:Calibration Factor Updated", HostRun.After(text, "click btnSet"));
            Assert.Contains("pref_GpsToBladeHeight EditTextPreference \"GPS antenna to blade height (in or cm)\" = \"102.9\"", ScreenAfter(text, "menu action_settings"));
        }

        [Fact]
        public void LargeScreenTabsShowEachModeAndImplementOpensTheGradingTab()
        {
            string text = HostRun.Run("tab 1\nshow\ntab 2\nshow\ntab 0\n" + SurveyAndGenerate() + Implement + "show\ntab 0\nlongclick btnReset\nshow\n", _DataDir, "large");

            string survey = text.Substring(0, text.IndexOf("> tab 1", StringComparison.Ordinal));
            Assert.Contains("tabs:\n  0: Survey Mode (selected)\n  1: Grading Mode\n  2: Map\n", survey);
            Assert.Contains("GpsStatFrag LinearLayout fragment=GpsStatFragment", survey);
            Assert.Contains("LinearLayout fragment=SurveyModeFragment", survey);

            string grading = ScreenAfter(text, "tab 1");
            Assert.Contains("1: Grading Mode (selected)", grading);
            Assert.Contains("GpsStatFrag LinearLayout gone", grading);
            Assert.Contains("LinearLayout fragment=DitchModeFragment", grading);
            Assert.Contains("edtTarget EditText \"\"\n", grading);
            Assert.DoesNotContain("SurveyModeFragment", grading);

            string map = ScreenAfter(text, "tab 2");
            Assert.Contains("2: Map (selected)", map);
            Assert.Contains("LinearLayout fragment=MapModeFragment", map);
            Assert.DoesNotContain("DitchModeFragment", map);

            string implemented = ScreenAfter(text, "dialog positive");
            Assert.Contains("toast: inf:Implementing Survey...", HostRun.After(text, "dialog positive"));
            Assert.Contains("1: Grading Mode (selected)", implemented);
            Assert.Contains("LinearLayout fragment=DitchModeFragment", implemented);
            Assert.Contains("edtTarget EditText \"\" enabled=false", implemented);

            string reset = HostRun.After(text, "longclick btnReset");
            Assert.DoesNotContain("toast: err:Oops! Operation Failed", reset);
            Assert.Contains("txtInitialElevation TextView \"-\"", reset);
        }

        /// <summary>
        /// A survey of the rise, started once the approach has given a fix, and its Smart Slope
        /// design generated and shown.
        /// </summary>
        private string SurveyAndGenerate()
        {
            return Drive("approach", Approach, 500) + "click btnToggle\n" + Drive("survey", Rise, 1500)
                + "click btnToggle\nclick btnSmartSlope\nclick btnGenerate\nshow\n";
        }

        /// <summary>
        /// Commands that play the waypoints, from a file of that name, in the simulator until its
        /// fixes are out, and close it.
        /// </summary>
        private string Drive(string name, string waypoints, int millis)
        {
            string path = Path.Combine(_DataDir, name + ".csv");
            File.WriteAllText(path, waypoints);
            return "menu menu_simulator_server\ntype txtInterval 0.05\nclick btnImportWaypoints\npick " + path
                + "\nclick btnStartSim\nwait " + millis + "\nback\n";
        }

        /// <summary>
        /// The screen printed by the first show after the command.
        /// </summary>
        private static string ScreenAfter(string text, string command)
        {
            string after = HostRun.After(text, command);
            int show = after.IndexOf("> show\n", StringComparison.Ordinal);
            Assert.True(show >= 0, "no show after '" + command + "' in:\n" + after);
            int end = after.IndexOf("\n> ", show + 1, StringComparison.Ordinal);
            return end < 0 ? after.Substring(show) : after.Substring(show, end - show + 1);
        }

        /// <summary>
        /// The final target elevation in ft that the grading page shows.
        /// </summary>
        private static double Target(string screen)
        {
            Match target = Regex.Match(screen, "txtFinalTargetElev TextView \"([0-9.]+) ft\"");
            Assert.True(target.Success, screen);
            return double.Parse(target.Groups[1].Value, CultureInfo.InvariantCulture);
        }
    }
}
