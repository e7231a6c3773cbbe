/*
 * Gives Distance an absolute-value helper that keeps its units, used when comparing cut sizes.
 */
using System;
using SelleTia;

namespace CalmeRo.Extensions
{
    public static class DistanceExtensions
    {
        public static Distance Absolute(this Distance distance)
        {
            return new Distance(Math.Abs(distance.Value), distance.Units);
        }
    }
}
