/*
 * Base for engines where an operator nudge offsets the target; colours elevation green within
 * tolerance above the final target, yellow below it, and red above the band.
 */
using SelleTia;

namespace CalmeRo.Grading
{
    public abstract class ManualNudgeGradingEngine:GradingEngine
    { 
        public abstract void Process(Coordinates currentPosition, Distance nudgeOffet);
        public override System.Drawing.Color GetElevationColorBand(Distance currentElevation, Distance tolerance)
        {
            // With final 5.00 and tolerance 0.02: 5.01 is green, 4.99 yellow, 5.03 red.
            if (currentElevation <= (FinalTargetElevation + tolerance) && currentElevation >= FinalTargetElevation)
            {
                return ProperGreen;
            }
            else if (currentElevation < FinalTargetElevation)
                return System.Drawing.Color.Yellow;
            else
                return System.Drawing.Color.Red;
        }
        public ManualNudgeGradingEngine(Distance startingElevation) : base(startingElevation) { }
    }

}
