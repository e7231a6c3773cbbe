/*
 * Follows a surface interpolated at each position; the final target is the interpolated value and
 * the current target adds the operator's nudge. A null interpolator is rejected at construction.
 */
using SelleTia;
using SelleTia.Interpolation;
using System;

namespace CalmeRo.Grading
{
    public class InterpolatedElevationGrading : ManualNudgeGradingEngine
    {
        public IInterpolator<Distance> Interpolator { get; private set; }
        public InterpolatedElevationGrading(Coordinates startPosition, IInterpolator<Distance> interpolator) : base(startPosition.Altitude)
        {
            Interpolator = interpolator ?? throw new ArgumentNullException(nameof(interpolator));
        }
        public override void Process(Coordinates currentPosition, Distance nudgeOffset)
        {
            FinalTargetElevation = Interpolator.GetValue(currentPosition);
            CurrentTargetElevation = FinalTargetElevation + nudgeOffset;
        }
    }
}
