/*
 * Grades to one constant elevation regardless of position; the nudge offset moves only the current
 * target, so the final target and colour band stay on the design level.
 */
using SelleTia;
namespace CalmeRo.Grading
{
    public class FixedElevationGrading : ManualNudgeGradingEngine
    {
        public Distance TargetElevation { get; private set; }
        public FixedElevationGrading(Coordinates startPosition, Distance targetElevation) : base(startPosition.Altitude)
        {
            TargetElevation = targetElevation;
        }
        public override void Process(Coordinates currentPosition, Distance nudgeOffset)
        {
            FinalTargetElevation = TargetElevation;
            CurrentTargetElevation = FinalTargetElevation + nudgeOffset;
        }
    }
}
