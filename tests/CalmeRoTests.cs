/*
 * Checks the grading engines that GradingEngineFactory builds, feeding each one fixes from
 * SelleTiaTests.Track through Process. The factory arguments select the engine: a fixed grade from
 * the first fix, a fixed elevation, an interpolated surface, or auto nudge with a cut limit. Each
 * result is cast to the type the test expects, so a wrong choice fails at the cast.
 */
using System.Drawing;
using CalmeRo.Grading;
using SelleTia;
using SelleTia.Interpolation;
using Xunit;

namespace Tests
{
    public class CalmeRoTests
    {
        [Fact]
        public void FixedGradeTargetFallsAlongTheTrack()
        {
            var track = SelleTiaTests.Track(100, 100, 100);
            var engine = (ManualNudgeGradingEngine)GradingEngineFactory.Create(true, track[0], 2, true, 0, 0, null);

            // At the second fix of the flat 100 ft track the final target is 98 ft. The 0.5 ft
            // passed to Process raises the current target by that amount, to 98.5 ft.
            engine.Process(track[1], new Distance(0.5, DistanceUnits.Feet));
            Assert.Equal(98, engine.FinalTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
            Assert.Equal(98.5, engine.CurrentTargetElevation.ConvertTo(DistanceUnits.Feet), 6);

            engine.Process(track[2], 0);
            // The third fix lowers the final target by another 2 ft, to 96 ft.
            Assert.Equal(96, engine.FinalTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
            // 97 ft lies 1 ft from the 96 ft final target, more than the 0.5 ft given, and that
            // case maps to red.
            Assert.Equal(Color.Red, engine.GetElevationColorBand(new Distance(97, DistanceUnits.Feet), new Distance(0.5, DistanceUnits.Feet)));
        }

        [Fact]
        public void FixedElevationAndInterpolatedEnginesFollowTheirTarget()
        {
            var track = SelleTiaTests.Track(100, 110);
            // With the first flag false and 95 ft given, the engine holds 95 ft whatever the fix
            // altitude is.
            var fixedElevation = (ManualNudgeGradingEngine)GradingEngineFactory.Create(false, track[0], 0, false, new Distance(95, DistanceUnits.Feet), 0, null);
            fixedElevation.Process(track[1], 0);
            Assert.Equal(95, fixedElevation.CurrentTargetElevation.ConvertTo(DistanceUnits.Feet), 6);

            // Given an interpolation over the track, the final target follows it, so at the second
            // fix it is that fix's 110 ft.
            var interpolated = (ManualNudgeGradingEngine)GradingEngineFactory.Create(false, track[0], 0, false, 0, 0, new LinearInterpolation(track, (Distance)"1m"));
            interpolated.Process(track[1], 0);
            Assert.Equal(110, interpolated.FinalTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
        }

        [Fact]
        public void AutoNudgeCutsAtMostMaxCutAPass()
        {
            var track = SelleTiaTests.Track(100, 100);
            // Each weighted point carries a value 3 ft below its own altitude, which puts the
            // surface at 97 ft under the flat 100 ft track.
            var weighted = track.ConvertAll(c => new WeightedCoordinates<Distance>(c, c.Altitude - (Distance)"3ft"));
            var engine = (AutoNudgeGradingEngine)GradingEngineFactory.Create(false, track[0], 0, false, 0, (Distance)"1ft", new MultiWeightLinearInterpolation(weighted, (Distance)"1m"));

            engine.Process(track[1], 1);
            // With a 1 ft MaxCut and 1 passed to Process, the current target sits 1 ft below the
            // 100 ft fix, at 99 ft.
            Assert.Equal(99, engine.CurrentTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
            engine.Process(track[1], 3);
            // Passing 3 brings the current target down to the 97 ft surface, where it equals the
            // final target.
            Assert.Equal(97, engine.CurrentTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
            Assert.Equal(97, engine.FinalTargetElevation.ConvertTo(DistanceUnits.Feet), 6);
        }
    }
}
