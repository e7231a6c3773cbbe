/*
 * Holds an ordered list of profile points together with the line through its first and last
 * points. Gradient, Slope and YIntercept are computed once in the constructor, so later edits to
 * Points, such as those made while segments are joined, leave them unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    public class Segment
    {
        public List<PointD> Points { get; private set; }

        public Segment(PointD start, PointD end) : this(new List<PointD>() { start, end }) { }

        /// <summary>
        /// Stores the caller's list itself, which must hold at least one point because First on an
        /// empty list throws.
        /// </summary>
        public Segment(List<PointD> points)
        {
            Points = points;
            Gradient = PointD.GetGradient(Points.First(), Points.Last());
            Slope = PointD.GetSlope(Points.First(), Points.Last());
            YIntercept = PointD.GetYIntercept(Points.First(), Points.Last());
        }

        public double Gradient { get; private set; }
        public double Slope { get; private set; }
        public double YIntercept { get; private set; }

        /// <summary>
        /// Evaluates the stored line, Slope * x + YIntercept, at any x, whether or not it lies
        /// within the points.
        /// </summary>
        public PointD FindPointAt(double x)
        {
            return new PointD() { X = x, Y = Slope * x + YIntercept };
        }

        public static bool DoesIntersect(Segment segment1, Segment segment2, out PointD intersectionPoint)
        {
            return PointD.LinesIntersect(segment1.Points.First(), segment1.Points.Last(), segment2.Points.First(), segment2.Points.Last(), out intersectionPoint);
        }

        public static Segment CreateSegment(PointD first, PointD last)
        {
            return new Segment(new List<PointD>() { first, last });
        }
    }
}
