/*
 * Unit tests for the SelleTia library and the Distance type: NMEA parsing, geodesy helpers, slope
 * engines, interpolation, simulators, world files and track saving. Most fixtures come from Track,
 * which builds a synthetic profile running due north from the shared Origin. Tests that parse or
 * write text run inside InDecimalCommaLocale to show that numbers use decimal points whatever the
 * current culture. Each test builds its own objects, and the read-only Origin is the only state
 * the tests share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelleTia;
using SelleTia.Interpolation;
using SelleTia.Serialization;
using SelleTia.Simulator;
using VelbeTra;
using Xunit;

namespace Tests
{
    public class SelleTiaTests
    {
        /// <summary>
        /// Every Track point and every GeoUtils distance in these tests is measured from this
        /// point, at 100 ft altitude.
        /// </summary>
        private static readonly Coordinates Origin = new Coordinates(49.71, -98.52, new Distance(100, DistanceUnits.Feet));

        /// <summary>
        /// Points due north of Origin, every 100 ft, with the given altitudes in feet.
        /// </summary>
        internal static List<Coordinates> Track(params double[] altitudesFt)
        {
            // The index sets the distance, so point i lies 100·i ft along bearing 0; Track(100,
            // 101) gives points at 0 ft and 100 ft, which become the X values of the engines'
            // profiles.
            return altitudesFt.Select((a, i) =>
            {
                Coordinates c = GeoUtils.GetDestination(Origin, new Distance(100 * i, DistanceUnits.Feet), 0);
                // The altitude is set after GetDestination, so the heights come only from the
                // arguments.
                c.Altitude = new Distance(a, DistanceUnits.Feet);
                return c;
            }).ToList();
        }

        [Fact]
        public void NmeaSentencesGiveAFixWithTheAntennaHeightTakenOff()
        {
            // A device whose locale writes a decimal comma reads the sentences' decimal points.
            InDecimalCommaLocale(() =>
            {
                var nmea = new Nmea() { GpsAntennaHeight = new Distance(2, DistanceUnits.Meter) };
                var fixes = new List<GPSData>();
                nmea.OnNmeaData += (s, e) => fixes.Add(e.GpsData);

                // Fix quality 4 is RTK, and the altitude is 100.0 m.
                nmea.Push("$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,100.0,M,46.9,M,,*47\r\n");
                // The trailing "$" starts the next sentence, and the next Push completes it, so a
                // sentence split across two pushes still counts once.
                nmea.Push("$GPRMC,123520,A,4807.038,N,01131.000,E,010.0,084.4,230394,003.1,W*6A\r\n$");
                nmea.Push("GPRMC,123521,A,4807.038,N,01131.000,E,010.0,084.4,230394,003.1,W*6A\r\n$");

                // Two RMC sentences and one GGA sentence are complete; the "$" left at the end of
                // the last push is not.
                Assert.Equal(3, fixes.Count);
                GPSData fix = fixes.Last();
                Assert.Equal(48.1173, fix.Position.Latitude, 4);
                Assert.Equal(11.5167, fix.Position.Longitude, 4);
                // The last fix comes from an RMC sentence, which has no fix-quality field, so RTK
                // is carried over from the earlier GGA.
                Assert.Equal(FIXQUALITY.RTK.ToString(), fix.FixQuality);
                Assert.Equal("11.50", fix.Speed);
                // Every fix is 98 m: the antenna height is taken off once, not once a sentence.
                Assert.All(fixes, f => Assert.Equal(98, f.Position.Altitude.ConvertTo(DistanceUnits.Meter), 6));
                // Data keeps the raw 100 m from the sentence, while the raised fixes have the 2 m
                // antenna height taken off.
                Assert.Equal(100, nmea.Data.Position.Altitude.ConvertTo(DistanceUnits.Meter), 6);
            });
        }

        [Fact]
        public void AStaleNmeaStreamRaisesAnError()
        {
            var nmea = new Nmea(true, 50);
            var stale = new ManualResetEventSlim();
            nmea.OnNmeaData += (s, e) => { };
            // Only a continuity error sets the event; other error kinds are ignored.
            nmea.onNmeaError += (s, e) => { if (e.GetException() is NmeaDataContinuityException) stale.Set(); };

            // A single sentence is pushed and then nothing more, so the stream goes stale and the
            // error must arrive within 5 s.
            nmea.Push("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n$");

            Assert.True(stale.Wait(5000));
        }

        [Fact]
        public void GeoUtilsGivesDistanceHeadingAndDestination()
        {
            var north = new Coordinates(50.71, -98.52);
            // Origin and north are one degree of latitude apart, which is about 111.19 km on the
            // mean-radius Earth.
            Assert.Equal(111.19, GeoUtils.GetDistance(Origin, north).ConvertTo(DistanceUnits.Kilometer), 2);
            Assert.Equal(0, GeoUtils.GetHeading(Origin, north), 3);

            // Going 1 km at a bearing of 90° and measuring back must give the same heading, to one
            // decimal, and the same distance, to the millimetre.
            Coordinates east = GeoUtils.GetDestination(Origin, new Distance(1, DistanceUnits.Kilometer), 90);
            Assert.Equal(90, GeoUtils.GetHeading(Origin, east), 1);
            Assert.Equal(1000, GeoUtils.GetDistance(Origin, east).ConvertTo(DistanceUnits.Meter), 3);
        }

        [Fact]
        public void SmartFitProposesADownhillProfileThatCutsTheHumps()
        {
            // The points lie at 0, 100, 200, 300 and 400 ft, and a MinGradient of -1 requires a
            // fall of at least 1 ft per 100 ft.
            var engine = new SmartFitSlopeEngine(Track(100, 100.5, 97, 95, 94.5)) { MinGradient = -1 };

            Assert.True(engine.IsSolution());

            List<Coordinates> proposed = engine.GetProposedTrack();
            Assert.Equal(5, proposed.Count);
            // The line falls at least 1 ft per 100 ft, and follows the ground where it falls faster.
            Assert.Equal(new double[] { 100, 99, 97, 95, 94 }, engine.ProposedProfile.Select(p => Math.Round(p.Y, 3)));
            Assert.Equal(400, engine.ProposedProfile.Last().X, 3);
            // The cuts at 100 ft and 400 ft give a positive volume.
            Assert.True(engine.GetImplementExcavationVolume(new Distance(10, DistanceUnits.Feet)) > 0);
        }

        [Fact]
        public void SimpleSlopeFollowsTheGradeFromTheFirstPoint()
        {
            // From 100 ft the line rises 2 ft per 100 ft, giving 100, 102 and 104.
            var engine = new SimpleSlopeEngine(Track(100, 101, 99)) { MinGradient = 2 };

            Assert.True(engine.IsSolution());

            Assert.Equal(new double[] { 100, 102, 104 }, engine.GetProposedTrack().Select(c => Math.Round(c.Altitude.ConvertTo(DistanceUnits.Feet), 3)));
            // The line is on or above the ground at every point (102 > 101 and 104 > 99), so there
            // is nothing to cut.
            Assert.Equal(0, engine.GetImplementExcavationVolume(new Distance(10, DistanceUnits.Feet)));
        }

        [Fact]
        public void ReverseTrackLaysTheTrackOnTheAnchors()
        {
            // Each anchor is a (distance, height) pair in the same units as the track.
            var anchors = new[] { new PointD(0, 100), new PointD(200, 98), new PointD(400, 98) };
            var engine = new ReverseTrackSlopeEngine(Track(100, 99.5, 100, 99), anchors);

            Assert.True(engine.IsSolution());

            // Points at 0, 100, 200 and 300 ft take 100, then 99 (halfway between the first two
            // anchors), then 98 and 98.
            Assert.Equal(new double[] { 100, 99, 98, 98 }, engine.GetProposedTrack().Select(c => Math.Round(c.Altitude.Value, 3)));
            // A one-point track gives no solution.
            Assert.False(new ReverseTrackSlopeEngine(Track(100), anchors).IsSolution());

            // Anchors ending on the last track point give it their height.
            List<Coordinates> track = Track(100, 99.5, 100, 99);
            // GetDistances gives the cumulative distance of each point, so this anchor sits
            // exactly on the last point at 300 ft.
            var toEnd = new ReverseTrackSlopeEngine(track, new[] { new PointD(0, 100), new PointD((double)GeoUtils.GetDistances(track).Last(), 98) });
            Assert.True(toEnd.IsSolution());
            Assert.Equal(98, toEnd.GetProposedTrack().Last().Altitude.Value, 3);
            Assert.Equal(4, toEnd.GetProposedTrack().Count);

            // Track past the last anchor is left as it is, so it adds no cut.
            List<Coordinates> low = Track(10, 9.5, 10, 9, 10, 11);
            IList<Distance> x = GeoUtils.GetDistances(low);
            // The last anchor is at the fifth point, so the sixth point, at 11 ft, lies beyond the
            // anchors.
            var lowAnchors = new[] { new PointD(0, 10), new PointD((double)x[2], 8), new PointD((double)x[4], 8) };
            var longer = new ReverseTrackSlopeEngine(low, lowAnchors);
            var shorter = new ReverseTrackSlopeEngine(low.Take(5).ToList(), lowAnchors);
            Assert.True(longer.IsSolution() && shorter.IsSolution());
            // Dropping the sixth point leaves the volume unchanged, which shows that track past
            // the last anchor adds nothing.
            Assert.Equal(shorter.GetImplementExcavationVolume(new Distance(10, DistanceUnits.Feet)).Value, longer.GetImplementExcavationVolume(new Distance(10, DistanceUnits.Feet)).Value, 6);
        }

        [Fact]
        public void BestFitLaysEachPointOnceOnTheTrack()
        {
            // A short window too flat for the grade is pushed to it once, not fitted again.
            var pushed = new BestFit() { Track = Track(3.4, 2.4, 1.4, 4.4, 4.4, 5.9, 8.9) };
            Assert.True(pushed.IsSolution());
            List<double> xs = pushed.ProposedProfile.Select(p => p.X).ToList();
            // Each X must be greater than the one before it, so no point is laid twice and none
            // goes backwards.
            Assert.True(xs.Zip(xs.Skip(1), (a, b) => b > a).All(on => on));
            Assert.Equal(600, xs.Last(), 3);

            // A joint between two track points is placed at its own distance along the track.
            var joined = new BestFit() { Track = Track(100, 99, 99, 99.5, 98, 97, 94.5, 92), MinGradient = -0.1 };
            Assert.True(joined.IsSolution());
            List<Coordinates> proposed = joined.GetProposedTrack();
            Assert.Equal(joined.ProposedProfile.Length, proposed.Count);
            // Each profile X must equal the distance from the first proposed point to the matching
            // proposed point.
            Assert.All(Enumerable.Range(0, proposed.Count), k => Assert.Equal(joined.ProposedProfile[k].X, (double)GeoUtils.GetDistance(proposed[0], proposed[k]), 3));

            // A window shrunk to one point fits nothing, and a short window too flat for a
            // downhill grade ends the search.
            Assert.False(new BestFit() { Track = Track(100, 100.5, 101.5, 101.5, 100, 98), MinGradient = -0.1 }.IsSolution());
            // The search runs on a task so that a search that never ends fails at the 5 s wait
            // instead of hanging the test run.
            Task<bool> search = Task.Run(() => new BestFit() { Track = Track(100, 101, 102.5, 102, 101, 98.5, 97.5), MinGradient = -0.1 }.IsSolution());
            Assert.True(search.Wait(5000));
            Assert.False(search.Result);
        }

        [Fact]
        public void ShapesAndListsKeepTheirParts()
        {
            // Every colour in the black-to-white gradient must be fully opaque.
            Assert.All(ABGraphics.GetColorGradients(System.Drawing.Color.Black, System.Drawing.Color.White, 4), c => Assert.Equal(255, c.A));

            var triangle = new RTriangle();
            // Given a 30° angle, the other acute angle of the right triangle is 90 − 30 = 60.
            triangle.CalculateAll(30, 5);
            Assert.Equal(60, triangle.AngleB, 9);

            var waypoints = new ElementCollection<Waypoint>();
            foreach (Coordinates point in Track(100, 101, 102))
            {
                waypoints.Add(new Waypoint(point, 5));
            }
            // After the middle waypoint is removed, the first waypoint's next point is 200 ft away
            // and 2 ft higher, so its distance is 200 and its gradient is 2/200·100 = 1.
            waypoints.RemoveAt(1);
            Assert.Equal(200, waypoints[0].Distance.ConvertTo(DistanceUnits.Feet), 3);
            Assert.Equal(1, waypoints[0].Gradient, 3);

            // Two points make exactly one segment.
            Assert.Single(BaseSlopeEngine.ExtractSegments(new[] { new PointD(0, 100), new PointD(100, 101) }));
            List<Segment> segments = BaseSlopeEngine.ExtractSegments(new[] { new PointD(0, 100), new PointD(100, 101), new PointD(200, 101) });
            // The last segment must end at the last input point, so the final point is not
            // dropped.
            Assert.Equal(new PointD(200, 101), segments.Last().Points.Last());
        }

        [Fact]
        public void InterpolatorsGiveTheElevationAtAPoint()
        {
            List<Coordinates> track = Track(100, 110);
            Coordinates middle = GeoUtils.GetDestination(Origin, new Distance(50, DistanceUnits.Feet), 0);

            // The midpoint lies 50 ft between altitudes 100 and 110, so the value is 105.
            Assert.Equal(105, new LinearInterpolation(track, (Distance)"1m").GetValue(middle).ConvertTo(DistanceUnits.Feet), 0);

            // Each point carries a second value 2 ft below its altitude, so at the midpoint the
            // values are 105 and 103.
            var weighted = track.Select(c => new WeightedCoordinates<Distance>(c, c.Altitude - (Distance)"2ft")).ToList();
            Distance[] values = new MultiWeightLinearInterpolation(weighted, (Distance)"1m").GetValues(middle);
            Assert.Equal(105, values[0].ConvertTo(DistanceUnits.Feet), 0);
            Assert.Equal(103, values[1].ConvertTo(DistanceUnits.Feet), 0);

            // Twelve points with altitudes 100, 102, … 122 lie at 0 to 1100 ft, and 201 ft is next
            // to the third point (200 ft, altitude 104).
            List<Coordinates> grid = Track(Enumerable.Range(50, 12).Select(i => 2.0 * i).ToArray());
            Coordinates nearThird = GeoUtils.GetDestination(Origin, new Distance(201, DistanceUnits.Feet), 0);
            Assert.Equal(104, (double)new WeightedInterpolation(grid, 2).GetValue(nearThird), 0);
            // Each extra value is the altitude plus one, so near the third point it is 105.
            var multi = new GridInterpolationMultiWeight(grid, grid.Select(c => c.Altitude.Value + 1).ToArray());
            Assert.Equal(105, (double)multi.GetValues(nearThird)[1], 0);

            // Fewer points than the twelve neighbours still give the elevation from those there are.
            List<Coordinates> five = grid.Take(5).ToList();
            Assert.Equal(104, (double)new GridInterpolationMultiWeight(five).GetValue(nearThird), 0);
            Assert.Equal(104, (double)new WeightedInterpolation(five).GetValue(nearThird), 0);
        }

        [Fact]
        public void NmeaSimulatorReadsFixesFromSentences()
        {
            var simulator = new NmeaSimulator();
            string text = "$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,100.0,M,46.9,M,,*47" + Environment.NewLine
                + "$GPRMC,123520,A,4807.038,N,01131.000,E,010.0,084.4,230394,003.1,W*6A" + Environment.NewLine;

            // Each of the two sentences gives one fix.
            Assert.Equal(2, simulator.Parse(text));

            GPSData rmc = simulator.GpsDataPoints[1];
            Assert.Equal(FIXQUALITY.RTK.ToString(), rmc.FixQuality);
            // The RMC fix has no altitude of its own and carries the GGA's 100 m.
            Assert.Equal(100, rmc.Position.Altitude.ConvertTo(DistanceUnits.Meter), 6);
            // The RMC course field "084.4" is reported as "84.40".
            Assert.Equal("84.40", rmc.Course);
        }

        [Fact]
        public void Gis4AgSimulatorEmitsFixesAlongItsWaypoints()
        {
            // The fixes go through text with decimal points whatever the locale.
            InDecimalCommaLocale(() =>
            {
                var simulator = new Gis4AgSimulator(10);
                foreach (Coordinates point in Track(100, 110))
                {
                    // The second argument is the leg speed, 10 mph according to the comment below.
                    simulator.AddWaypoint(point, 10);
                }

                string output = simulator.Output(1);

                // 100 ft at 10 mph (14.67 ft/s) and one fix a second: six fixes inside the leg.
                List<double> altitudes = simulator.GpsDataPoints.Select(g => g.Position.Altitude.ConvertTo(DistanceUnits.Feet)).ToList();
                Assert.Equal(6, altitudes.Count);
                // The altitudes must rise strictly from 100 toward 110 along the leg.
                Assert.True(altitudes.Zip(altitudes.Skip(1), (a, b) => b > a).All(up => up));
                Assert.InRange(altitudes.First(), 100, 110);
                // Parsing the emitted text back gives the same six fixes, so the output is a full
                // round trip.
                int count = simulator.Parse(output);
                Assert.Equal(6, count);
                // 100 ft is about 0.000274° of latitude, so every fix stays below 49.7103.
                Assert.InRange(simulator.GpsDataPoints.Last().Position.Latitude, Origin.Latitude, 49.7103);

                // Start is expected to raise one event per parsed fix, and the countdown waits for
                // all of them.
                var received = new CountdownEvent(count);
                simulator.onGpsData += (s, e) => received.Signal();
                simulator.Start();
                Assert.True(received.Wait(5000));
            });
        }

        [Fact]
        public void WorldFileIsWrittenAndReadBack()
        {
            // A fresh name under the temp folder keeps runs from reading each other's files.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jgw");
            var world = new WorldFile(null) { PixelSizeX = 0.5, PixelSizeY = -0.5, X = 100, Y = 200 };

            Assert.True(world.Serialize(path));
            var read = new WorldFile(null);
            Assert.True(read.Deserialize(path));

            // Reading moves the origin to the centre of the first pixel.
            Assert.Equal(100.25, read.X);
            Assert.Equal(199.75, read.Y);
            // Two pixels across from the first pixel's centre: 100.25 + 2·0.5 = 101.25.
            Assert.Equal(101.25, read.GetX(2, 0));
            Assert.Equal(".jgw", Path.GetExtension(WorldFile.GetWorldFile("map.jpg")));

            // A standard file, with decimal points, reads the same in a locale with a decimal comma.
            File.WriteAllText(path, "0.5\n0\n0\n-0.5\n100.5\n200\n");
            InDecimalCommaLocale(() =>
            {
                Assert.True(read.Deserialize(path));
                Assert.Equal(100.75, read.X);
            });
        }

        /// <summary>
        /// Runs the test code with the current culture that of a device whose locale writes a
        /// decimal comma.
        /// </summary>
        private static void InDecimalCommaLocale(Action test)
        {
            // The culture is saved so the finally block can restore it even when an assertion
            // throws; otherwise later tests would run under the German culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes 1,5, so any parsing that depends on the current culture would fail
            // here.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                test();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Records the point count at each save, so the test can see when and how often saving
        /// happens.
        /// </summary>
        private class RecordingSerializer : ITrackSerializer
        {
            public List<int> Saved = new List<int>();

            public void Serialize(Track track) { Saved.Add(track.Points.Count); }

            public Track Deserialize() { return null; }
        }

        [Fact]
        public void TrackSavesThroughItsSerializerAsPointsAreAdded()
        {
            var serializer = new RecordingSerializer();
            var track = new Track(serializer);

            foreach (Coordinates point in Track(100, 101))
            {
                track.Points.Add(new TrackPoint(point, 5, 1));
            }
            // A track built with false saves nothing when a point is added, so Saved stays at the
            // two counts from the first track.
            new Track(serializer, false).Points.Add(new TrackPoint(Origin, 5, 1));

            Assert.Equal(new[] { 1, 2 }, serializer.Saved);
            // The first point rises 1 ft over 100 ft, a gradient of 1.
            Assert.Equal(1, track.Points[0].Gradient, 3);
        }

        [Fact]
        public void DistanceReadsTextAndConvertsUnits()
        {
            // The string converts to a Distance implicitly and keeps its unit.
            Distance inches = "20 in";
            Assert.Equal(DistanceUnits.Inch, inches.Units);
            Assert.Equal(72, ((Distance)"6ft").ConvertTo(DistanceUnits.Inches), 9);
            // Text without a unit takes DefaultUnits.
            Assert.Equal(1.5, ((Distance)"1.5").ConvertTo(Distance.DefaultUnits));
            Assert.Equal(inches.Value, ((Distance)inches.ToString()).Value);
            // An unknown unit and a unit with no number both throw FormatException.
            Assert.Throws<FormatException>(() => (Distance)"6 yards");
            Assert.Throws<FormatException>(() => (Distance)"ft");

            Assert.True((Distance)"1m" > (Distance)"3ft");
            Assert.Equal(2, (Distance)"2m" / (Distance)"100cm", 9);
            // 1 m + 1 ft is 1 + 0.3048 = 1.3048 m.
            Assert.Equal(1.3048, ((Distance)"1m" + (Distance)"1ft").ConvertTo(DistanceUnits.Meters), 9);
            Assert.Equal(Distance.DefaultUnits, new Distance(3).Units);
            // None units convert like DefaultUnits.
            Assert.Equal(new Distance(3).ConvertTo(DistanceUnits.Meter), new Distance(3, DistanceUnits.None).ConvertTo(DistanceUnits.Meter));
        }
    }
}
