/*
 * Defines the eight controller commands as int codes 0 to 7, plus alias names that resolve to the
 * same codes, so each alias is interchangeable with its primary member.
 */
namespace CalmeRo.Comm
{
    public enum ControllerCommand : int
    {
        ManControlGrader = 0,
        AutoControlGrader = 1,
        GraderLowerCrs = 2,
        GraderRaiseCrs = 3,
        AutoPresets = 4,
        PidConfig = 5,
        UpdateFirmware = 6,
        AccessPointInfo = 7,

        // The app's screens, WifiService and the Alreno protocol name the same commands so.
        MANUAL_GRADER_CONTROL = ManControlGrader, StopMachine = ManControlGrader, Steer = ManControlGrader,
        /// <summary>
        /// Because aliases share values, a switch can take only one name per code, and ToString on
        /// a value may return any of its names.
        /// </summary>
        GRADER_CONTROL = AutoControlGrader, SetAbsolute = AutoControlGrader, AutoSteer = AutoControlGrader,
        UPDATE_LOWER_SENSITIVITY = GraderLowerCrs, LowerSensitivity = GraderLowerCrs, EngineState = GraderLowerCrs,
        UPDATE_RAISE_SENSITIVITY = GraderRaiseCrs, RaiseSensitivity = GraderRaiseCrs, DriveMode = GraderRaiseCrs,
        SET_AUTO_PRESETS = AutoPresets, ChangeMinMax = AutoPresets, PIDTuning = AutoPresets,
        SET_PID_GAINS = PidConfig, ControllerPID = PidConfig,
        UpdateController = UpdateFirmware, StopUnit = UpdateFirmware,
        ConnectAccessPoint = AccessPointInfo, MotorCurrent = AccessPointInfo
    }
}
