/*
 * Holds the elevations every engine exposes: the starting elevation fixed at construction, the
 * final design target, and the current nudged or pass-limited target that subclasses update in
 * Process.
 */
using SelleTia;
using SelleTia.Interpolation;
namespace CalmeRo.Grading
{
    public abstract class GradingEngine
    {
        protected static System.Drawing.Color ProperGreen => Utility.GetGreenToRedColor(0);
        public abstract System.Drawing.Color GetElevationColorBand(Distance currentElevation, Distance tolerance);
        public Distance StartingElevation { get; private set; }
        public Distance CurrentTargetElevation { get; protected set; }
        public Distance FinalTargetElevation { get; protected set; }
        public GradingEngine(Distance startingElevation)
        {
            StartingElevation = startingElevation;
        }
    }
}
