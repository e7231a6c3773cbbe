using SelleTia;
using SelleTia.Interpolation;
using System.Collections.Generic;

namespace CaltaNo
{
    /// <summary>
    /// Interface for objects and classes that can hanldle slopping
    /// </summary>
    public interface ISlopeHandler
    {
        /// <summary>
        /// Implements the slope.
        /// </summary>
        /// <param name="interpolator">The interpolator.</param>
        void ImplementSlope(IInterpolator<Distance> interpolator);
        /// <summary>
        /// Overrides the survey.
        /// </summary>
        /// <param name="surveyPoints">The survey points.</param>
        void OverrideSurvey(List<Coordinates> surveyPoints);
        /// <summary>
        /// Graphs the slope.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="track">The track.</param>
        /// <param name="terrainProfile">The terrain profile.</param>
        void GraphSlope(List<PointD> profile,List<Coordinates> track, List<PointD> terrainProfile);
        /// <summary>
        /// Clears the graph slope.
        /// </summary>
        void ClearGraphSlope();
    }
}
