/*
 * Grades a straight slope from the start point: the target rises or falls with distance travelled
 * at a percent grade, and a nudge shifts the whole slope up or down.
 */
using SelleTia;
namespace CalmeRo.Grading
{
    public class FixedGradeGrading : ManualNudgeGradingEngine
    {
        public Coordinates StartPosition { get; private set; }
        public double TargetGrade { get; private set; }
        public bool IsDownHill { get; private set; }
        public FixedGradeGrading(Coordinates startPosition, double targetGrade, bool isDownHill) : base(startPosition.Altitude)
        {
            StartPosition = startPosition;
            TargetGrade = targetGrade;
            IsDownHill = isDownHill;
        }
        public override void Process(Coordinates currentPosition, Distance nudgeOffset)
        {
            var currentDistance = GeoUtils.GetDistance(StartPosition, currentPosition);
            var preferredGrade = TargetGrade * (IsDownHill ? -1 : 1);
            FinalTargetElevation = GetRequiredElevation(StartPosition.Altitude, currentDistance, preferredGrade);
            CurrentTargetElevation = GetRequiredElevation(StartPosition.Altitude + nudgeOffset, currentDistance, preferredGrade);
        }
        Distance GetRequiredElevation(Distance initElevation, Distance distTravelled, double gradient)
        {
            // Grade is a percent: 2 percent downhill over 50 units from altitude 100 gives 100 +
            // 50 × -0.02 = 99.
            return initElevation + distTravelled * (gradient / 100);
        }
    }
}
