/*
 * Numbers the container roles 0 through 7 in declaration order.
 */
namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Application-level role of each container.
    /// </summary>
    public enum ApplicationParameterType : int
    {
        GnssMessageCount = 0,
        GnssPositionInfo,
        GraderControlAction,
        ControlResponseSensitivity,
        ElevationSetPoint,
        ControllerFeedback,
        CogSogInfo,
        AutoPresetsTable,
        /// <summary>
        /// Aliases share values: PositionInfo is 1, GradingImplementControl is 2 and
        /// SetPointControl is 4, so they compare equal to their targets.
        /// </summary>
        PositionInfo = GnssPositionInfo, GradingImplementControl = GraderControlAction, SetPointControl = ElevationSetPoint
    }
}
