/*
 * Read-only controller feedback: the action in progress, error flags, support flags for optional
 * data and a status string.
 */
namespace GradingAssistDemo.Models
{
    public interface IControllerFeedbackParameters
    {
        GraderControlAction ActionInProgress { get; }
        bool GpsTimeoutError { get; }
        bool ValveOutputError { get; }
        bool ValveOverdriveError { get; }
        bool InvalidGpsError { get; }
        bool GnssPositionIsSupported { get; }
        bool AltitudeDeltaIsSupported { get; }
        bool CogSogIsSupported { get; }
        string ControllerStatus { get; }
    }
}
