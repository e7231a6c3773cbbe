/*
 * Grader control actions numbered 0 to 5, with None last.
 */
namespace DaPelsalixWifiCommLib2.DataTypes
{
    public enum GraderControlAction
    {
        SystemHalt = 0,
        ValveHold = 1,
        ValveRaise = 2,
        ValveLower = 3,
        AutoMode = 4,
        None = 5
    }
}
