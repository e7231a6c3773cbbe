using System;

namespace SelleTia
{
    /// <summary>
    /// A point on a profile: X along the track, Y the elevation. Equal coordinates make equal
    /// points.
    /// </summary>
    [Serializable]
    public struct PointD
    {
        public double X { get; set; }

        public double Y { get; set; }

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static double Length(PointD p1, PointD p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }

        /// <summary>
        /// Rise over run from p1 to p2, in percent.
        /// </summary>
        public static double GetGradient(PointD p1, PointD p2)
        {
            return GetSlope(p1, p2) * 100.0;
        }

        public static double GetSlope(PointD p1, PointD p2)
        {
            return (p2.Y - p1.Y) / (p2.X - p1.X);
        }

        public static double GetYIntercept(PointD p1, PointD p2)
        {
            return p1.Y - GetSlope(p1, p2) * p1.X;
        }

        /// <summary>
        /// Where the endless line through p1 and p2 crosses the one through q1 and q2; false when
        /// they are parallel.
        /// </summary>
        public static bool LinesIntersect(PointD p1, PointD p2, PointD q1, PointD q2, out PointD intersection)
        {
            return Intersect(p1, p2, q1, q2, false, out intersection);
        }

        /// <summary>
        /// Where segment p1-p2 crosses segment q1-q2, their ends included; false when they do not
        /// meet or are parallel.
        /// </summary>
        public static bool LineSegementsIntersect(PointD p1, PointD p2, PointD q1, PointD q2, out PointD intersection)
        {
            return Intersect(p1, p2, q1, q2, true, out intersection);
        }

        private static bool Intersect(PointD p1, PointD p2, PointD q1, PointD q2, bool withinSegments, out PointD intersection)
        {
            intersection = new PointD();
            double rx = p2.X - p1.X, ry = p2.Y - p1.Y;
            double sx = q2.X - q1.X, sy = q2.Y - q1.Y;
            double denominator = rx * sy - ry * sx;
            if (denominator.IsZero())
            {
                return false;
            }
            double t = ((q1.X - p1.X) * sy - (q1.Y - p1.Y) * sx) / denominator;
            double u = ((q1.X - p1.X) * ry - (q1.Y - p1.Y) * rx) / denominator;
            const double tolerance = 1e-9;
            if (withinSegments && (t < -tolerance || t > 1 + tolerance || u < -tolerance || u > 1 + tolerance))
            {
                return false;
            }
            intersection = new PointD(p1.X + t * rx, p1.Y + t * ry);
            return true;
        }
    }
}
