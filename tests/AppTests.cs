/*
 * Checks that App.Init turns saved preferences into units, cut depth, flags and a log folder, and
 * that track logs reach disk in both formats. The first test commits preferences through
 * PreferenceManager and calls App.Init. It then changes only the measurement system and calls Init
 * again, so Init has to re-read the preferences on every call. The second test adds the same three
 * fixes to a KML track and to an XYZ track, then reads both files back.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;
using Android.Preferences;
using CaltaNo;
using SelleTia;
using Xunit;

// The host settings are process-wide environment variables, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AppTests
    {
        [Fact]
        public void AppDerivesUnitsFoldersAndFlagsFromThePreferences()
        {
            // A new GUID gives every run an empty data folder, so the StartsWith check below
            // passes only if App takes its folder from this variable.
            string dataDir = Path.Combine(Path.GetTempPath(), "caltano-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", dataDir);
            var activity = new MainActivity2();
            PreferenceManager.GetDefaultSharedPreferences(activity).Edit()
                .PutString(SettingActivity.PREF_KEY_MEASUREMENTSYSTEM, "Metric")
                .PutString(SettingActivity.PREF_KEY_LOGFORMAT, "KML")
                .PutString(SettingActivity.PREF_KEY_DITCHMAXCUT, "4")
                .Commit();

            // Commit saves synchronously, so Init already sees all three values written above.
            App.Init(activity);

            Assert.Equal((DistanceUnits.Centimeter, DistanceUnits.Meter), (App.MinorUnit, App.SemiMajorUnit));
            Assert.Equal(DeviceType.Medium, App.DeviceType);
            // The cut preference "4" is read in the minor unit: 4 cm is 0.04 m here, and it
            // becomes 4 in after the switch below.
            Assert.Equal(0.04, App.MaxCut.ConvertTo(DistanceUnits.Meter), 9);
            // The timeout and the two flags are never set above, so these checks pin the defaults
            // App.Init falls back to.
            Assert.Equal(5000, App.GnssDelayTimeout);
            Assert.True(App.OnlyRtkFix);
            Assert.True(App.UseSyneLiaController);
            Assert.StartsWith(dataDir, App.LogDirectory);
            // The path has no extension; the serializer adds its own, as the second test's file
            // names show.
            Assert.IsType<KmlSerializer>(TrackSerializerFactory.Create(App.LogFormat, Path.Combine(App.LogDirectory, "t")));

            PreferenceManager.GetDefaultSharedPreferences(activity).Edit().PutString(SettingActivity.PREF_KEY_MEASUREMENTSYSTEM, "Imperial").Commit();
            App.Init(activity);
            Assert.Equal((DistanceUnits.Inch, DistanceUnits.Feet), (App.MinorUnit, App.SemiMajorUnit));
            Assert.Equal(4, App.MaxCut.ConvertTo(DistanceUnits.Inch), 9);
        }

        [Fact]
        public void BothTrackLogsHoldEveryFix()
        {
            string folder = Path.Combine(Path.GetTempPath(), "caltano-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Each format writes to a file named after the enum value, which comes back as KML.kml
            // and XYZ.xyz.
            foreach (LogFormat format in new[] { LogFormat.KML, LogFormat.XYZ })
            {
                var track = new Track(TrackSerializerFactory.Create(format, Path.Combine(folder, format.ToString())));
                foreach (Coordinates point in SelleTiaTests.Track(100, 101, 102))
                {
                    // Nothing is saved or closed afterwards, so the test relies on each Add
                    // reaching the file.
                    track.Points.Add(new TrackPoint(point, 5, 0));
                }
            }

            string kml = File.ReadAllText(Path.Combine(folder, "KML.kml"));
            // Three fixes give four Placemark elements. The single LineString holds three
            // coordinate tuples, counted by splitting on whitespace as KML separates them.
            Assert.Equal(4, Regex.Matches(kml, "<Placemark").Count);
            Assert.Equal(3, Regex.Match(kml, "<LineString>.*?<coordinates>(.*?)</coordinates>", RegexOptions.Singleline).Groups[1].Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
            // The XYZ log has one line per fix and no header.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, "XYZ.xyz")).Length);
        }
    }
}
