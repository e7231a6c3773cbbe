using System;

namespace KDTreeDLL
{
    /// <summary>
    /// A point with any number of coordinates.
    /// </summary>
    internal class HPoint
    {
        public double[] coord;

        public HPoint(int n)
        {
            coord = new double[n];
        }

        public object clone()
        {
            HPoint copy = new HPoint(coord.Length);
            Array.Copy(coord, copy.coord, coord.Length);
            return copy;
        }
    }
}
