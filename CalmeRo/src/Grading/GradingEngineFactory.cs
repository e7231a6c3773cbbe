/*
 * Chooses the grading engine from its inputs: without an interpolator, fixed grade or fixed
 * elevation; with one, a manual-nudge or auto-nudge interpolated engine depending on the
 * interpolator's type.
 */
using SelleTia;
using SelleTia.Interpolation;
using CalmeRo.Extensions;

namespace CalmeRo.Grading
{
    public static class GradingEngineFactory
    {
        public static GradingEngine Create(bool isFixedGrade, Coordinates startPosition,double targetGrade, bool isDownHill,Distance targetElevation,Distance maxCut, IInterpolator<Distance> interpolator)
        {
            GradingEngine engine = null;
            if (interpolator==null)
            {
                if (isFixedGrade)
                {
                    engine = new FixedGradeGrading(startPosition, targetGrade, isDownHill);
                }
                else
                {
                    engine = new FixedElevationGrading(startPosition, targetElevation);
                }
            }
            else
            {
                // Each branch ignores the arguments it does not need, such as maxCut outside the
                // auto-nudge types. Callers must cast the result to ManualNudgeGradingEngine or
                // AutoNudgeGradingEngine to call Process.
                if(interpolator is WeightedInterpolation||interpolator is LinearInterpolation)
                {
                    engine = new InterpolatedElevationGrading(startPosition, interpolator);
                }
                else if (interpolator is GridInterpolationMultiWeight || interpolator is MultiWeightLinearInterpolation)
                {
                    engine = new AutoNudgeInterpolatedElevationGrading(startPosition, interpolator, maxCut);
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        
            return engine;
        }
    }
}
