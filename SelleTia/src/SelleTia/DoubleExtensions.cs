using System;

namespace SelleTia
{
    /// <summary>
    /// Comparisons of doubles that tolerate rounding.
    /// </summary>
    public static class DoubleExtensions
    {
        public static bool IsZero(this double value)
        {
            return Math.Abs(value) < 1e-9;
        }
    }
}
