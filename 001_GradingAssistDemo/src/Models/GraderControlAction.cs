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
        None
    }
}
