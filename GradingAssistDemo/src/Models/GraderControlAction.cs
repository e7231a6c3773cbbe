namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Blade commands. The values are sent as one byte, so they must stay below 256.
    /// </summary>
    public enum GraderControlAction : int
    {
        SystemHalt = 0,
        ValveHold,
        ValveRaise,
        ValveLower,
        AutoMode,
        None,
        // The app's screens name the actions so; WifiService parses them by name.
        STOP = SystemHalt, MANUAL_STOP = ValveHold, MANUAL_RAISE = ValveRaise, MANUAL_LOWER = ValveLower, TARGET = AutoMode
    }
}
