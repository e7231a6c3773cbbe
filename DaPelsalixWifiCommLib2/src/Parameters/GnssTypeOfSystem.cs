/*
 * Satellite system codes; GnssPositionInfo maps raw bytes of 5 or more to Undefined.
 */
namespace DaPelsalixWifiCommLib2.Parameters
{
    public enum GnssTypeOfSystem
    {
        Gps = 0,
        Glonass = 1,
        GpsAndGlonass = 2,
        GpsAndSbas = 3,
        GpsAndSbasAndGlonass = 4,
        Undefined = 5
    }
}
