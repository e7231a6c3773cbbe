/*
 * Positioning method codes 0 to 9; GnssPositionInfo.Method returns Undefined (10) for any raw byte
 * of 10 or higher.
 */
namespace DaPelsalixWifiCommLib2.Parameters
{
    public enum GnssMethod
    {
        NoGps = 0,
        GnssFix = 1,
        DgnssFix = 2,
        PreciseGnss = 3,
        RtkFixedInteger = 4,
        RtkFloat = 5,
        EstimatedMode = 6,
        ManualInput = 7,
        SimulateMode = 8,
        Error = 9,
        Undefined = 10
    }
}
