/*
 * GNSS fix methods numbered 0 to 10. The trailing names are aliases, and DGNSS and SBAS both equal
 * 2, so converting 2 back to a name may give either.
 */
namespace GradingAssistDemo.Models
{
    public enum GnssMethod : int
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
        Undefined = 10,
        StandAlone = GnssFix, DGNSS = DgnssFix, SBAS = DgnssFix, PPS = PreciseGnss, RTKFixed = RtkFixedInteger, RTKFloat = RtkFloat

    }
}
