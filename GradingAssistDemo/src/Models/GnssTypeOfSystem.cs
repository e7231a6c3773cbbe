/*
 * Satellite constellation combinations as integers, with 5 marking an undefined value.
 */
namespace GradingAssistDemo.Models
{
    public enum GnssTypeOfSystem : int
    {
        Gps = 0,
        Glonass = 1,
        GpsAndGlonass = 2,
        GpsAndSbas = 3,
        GpsAndSbasAndGlonass = 4,
        Undefined = 5
    }
}
