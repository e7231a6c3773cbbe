/*
 * Answers altitude queries with the altitude of the closest point on a densified track. The
 * constructor expands each consecutive pair of input points with GeoUtils.GetPointsByOffset,
 * spaced by IntervalOffset, into Points. Each query then scans all of Points for the nearest one.
 */
using SelleTia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelleTia.Interpolation
{
    public class LinearInterpolation : IInterpolator<Distance>
    {
        public Distance IntervalOffset
        { get; private set; }

        public List<Coordinates> Points
        { get; private set; }

        private object _Lock = new object();

        public LinearInterpolation(List<Coordinates> points, Distance intervalOffet)
        {
            // Must be set before Interpolate runs, since Interpolate reads IntervalOffset.
            IntervalOffset = intervalOffet;
            Points = Interpolate(points);
        }

        private List<Coordinates> Interpolate(List<Coordinates> points)
        {
            List<Coordinates> interpolatedPoints = new List<Coordinates>();
            // Wait blocks until the task finishes, so the constructor returns only with Points
            // complete. Fewer than two input points give an empty list.
            Task.Run(() =>
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (i > 0)
                    {
                        interpolatedPoints.AddRange(GeoUtils.GetPointsByOffset(points[i - 1], points[i], IntervalOffset));
                    }
                }
            }).Wait();
            return interpolatedPoints;
        }

        private Distance GetNearestElevation(Coordinates position)
        {
            // A point is recorded only if it is nearer than this starting distance; with an empty
            // Points list the result is 0.
            double nearestDist = 9999999;
            Distance nearestElev = 0;
            ParallelOptions options = new ParallelOptions() { MaxDegreeOfParallelism = 2 };
            Parallel.ForEach(Points, options, (pt) =>
            {
                double dist = (double)GeoUtils.GetDistance(pt, position);
                // The lock keeps the comparison and both updates together across the two workers;
                // among equal distances, whichever worker arrives first wins.
                lock (_Lock)
                {
                    if (dist < nearestDist)
                    {
                        nearestDist = dist;
                        nearestElev = pt.Altitude;
                    }
                }
            });
            return nearestElev;
        }

        public Distance GetValue(Coordinates point)
        {
            return GetNearestElevation(point);
        }

        public Distance[] GetValues(Coordinates point)
        {
            return new Distance[] { GetValue(point) };
        }
    }
}
