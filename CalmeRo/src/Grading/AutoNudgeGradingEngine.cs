/*
 * Base for engines that lower the target in fixed-size passes rather than by an operator's nudge;
 * subclasses set targets in Process from position and pass number, while this class colours the
 * display by how many passes remain.
 */
using System;
using SelleTia;
using CalmeRo.Extensions;
namespace CalmeRo.Grading
{
    public abstract class AutoNudgeGradingEngine : GradingEngine
    {
        public abstract void Process(Coordinates currentPosition, int pass);
        public Distance MaxCut { get; private set; }
        protected AutoNudgeGradingEngine(Distance startingElevation, Distance maxCut):base(startingElevation)
        {
            MaxCut = maxCut;
        }
        public override System.Drawing.Color GetElevationColorBand(Distance currentElevation, Distance tolerance)
        {
            return GetElevationColorBand(currentElevation, StartingElevation, FinalTargetElevation, MaxCut);
        }
        static System.Drawing.Color GetElevationColorBand(Distance currentElevation, Distance startElevation, Distance finalTargetElevation, Distance maxCut)
        {
            var totalCut = startElevation - finalTargetElevation;
            if (totalCut < 0)
            {
                Console.WriteLine("Total Cut:{0}, No Pass needed", totalCut);
                return ProperGreen;
            }
            var remainCut= currentElevation-finalTargetElevation;
            // Passes is the remaining cut divided by MaxCut, truncated toward zero: remaining 0.25
            // with MaxCut 0.1 gives 2.5, so 2.
            var passes = Math.Abs((int)(remainCut / maxCut));
            if (passes == 0|| remainCut<=0)
            {
                Console.WriteLine("Remain Passes:{0}, Remaining Cut:{1}, ", passes, remainCut);
                return GradingEngine.ProperGreen;
            }
            // Each remaining pass adds 20 percent, so 2 passes gives 40 (green 255, red 204), and
            // 5 or more clamp to full red.
            var colorPercent = (passes / 5.0) * 100;
           
            Console.WriteLine("Remain Passes:{0}, Remaining Cut:{1}, ColorPercent:{2}", passes, remainCut, colorPercent);
            return Utility.GetGreenToRedColor(colorPercent);
        }
    }
}
