/*
 * Stateless static helpers that convert a double between length, speed and volume units, each by
 * one fixed factor.
 */
namespace SelleTia
{
    /// <summary>
    /// Unit conversions for plain numbers.
    /// </summary>
    public static class Conversion
    {
        public static double InchesToFeet(double inches)
        {
            return inches / 12.0;
        }

        public static double FeetToKM(double feet)
        {
            return feet * 0.0003048;
        }

        public static double SpeedMphToKph(double mph)
        {
            return mph * 1.609344;
        }

        public static double SpeedMphToFps(double mph)
        {
            // Feet per mile over seconds per hour: 60 mph gives 88 ft/s.
            return mph * 5280.0 / 3600.0;
        }

        public static double SpeedMpsToMph(double mps)
        {
            // 1 m/s gives about 2.237 mph.
            return mps * 3600.0 / 1609.344;
        }

        public static double CubicFeetToCubicYards(double cubicFeet)
        {
            return cubicFeet / 27.0;
        }
    }
}
