/*
 * Steps the target down from an interpolated start surface toward an interpolated design surface,
 * cutting no deeper than MaxCut per pass.
 */
using System;
using SelleTia;
using SelleTia.Interpolation;
using CalmeRo.Extensions;
namespace CalmeRo.Grading
{
    public class AutoNudgeInterpolatedElevationGrading : AutoNudgeGradingEngine
    {
        protected IInterpolator<Distance> Interpolator { get; private set; }
        public AutoNudgeInterpolatedElevationGrading(Coordinates startPosition, IInterpolator<Distance> interpolator, Distance maxCut) : base(startPosition.Altitude,maxCut)
        {
            Interpolator = interpolator ?? throw new ArgumentNullException(nameof(interpolator));
        }
        public override void Process(Coordinates currentPosition, int currentPass)
        {
            // GetValues must return at least two values: index 0 is the start elevation and index
            // 1 the final target at this position.
            var elevations = Interpolator.GetValues(currentPosition);
            var startElevation = elevations[0];
            var targetElevation = elevations[1];
            FinalTargetElevation = targetElevation;
            var totalCut = targetElevation- startElevation;      
            if(totalCut<0)
            {
                // With start 10, target 9.7 and MaxCut 0.1, pass 2 allows 0.2, giving 9.8; pass 3
                // allows 0.3 and reaches 9.7; pass 0 holds the start.
                if (totalCut.Absolute() <= MaxCut*currentPass)
                {
                    CurrentTargetElevation = targetElevation;
                }
                else
                {                  
                    CurrentTargetElevation = startElevation - MaxCut * currentPass;
                }
            }
            else
            {
                CurrentTargetElevation = FinalTargetElevation;
            }
        }
    }
}
