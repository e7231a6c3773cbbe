/*
 * Answers queries with the altitude and weight of the closest point on a densified weighted track.
 * As in LinearInterpolation, the constructor expands consecutive point pairs by IntervalOffset
 * into Points, and each query scans Points on two workers.
 */
using SelleTia;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelleTia.Interpolation
{
    public class MultiWeightLinearInterpolation : IInterpolator<Distance>
    {
        public Distance IntervalOffset { get; private set; }

        public List<WeightedCoordinates<Distance>> Points { get; private set; }

        private object _Lock = new object();

        public MultiWeightLinearInterpolation(List<WeightedCoordinates<Distance>> points, Distance intervalOffet)
        {
            IntervalOffset = intervalOffet;
            Points = Interpolate(points);
        }

        private List<WeightedCoordinates<Distance>> Interpolate(List<WeightedCoordinates<Distance>> points)
        {
            List<WeightedCoordinates<Distance>> interpolatedPoints = new List<WeightedCoordinates<Distance>>();
            Task.Run(() =>
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (i > 0)
                    {
                        // The weighted overload yields WeightedCoordinates, so every generated
                        // point carries its own Weight.
                        interpolatedPoints.AddRange(GeoUtils.GetPointsByOffset(points[i - 1], points[i], IntervalOffset));
                    }
                }
            }).Wait();
            return interpolatedPoints;
        }

        private Distance[] GetNearestElevation(Coordinates position)
        {
            // Only points nearer than this starting distance count; an empty Points list yields
            // [0, 0].
            double nearestDist = 9999999;
            Distance nearestElev = 0;
            Distance nearestWeight = 0;
            ParallelOptions options = new ParallelOptions() { MaxDegreeOfParallelism = 2 };
            Parallel.ForEach(Points, options, (pt) =>
            {
                double dist = (double)GeoUtils.GetDistance(pt.Coordinates, position);
                // Holding the lock for all three updates keeps the distance, altitude and weight
                // from the same point.
                lock (_Lock)
                {
                    if (dist < nearestDist)
                    {
                        nearestDist = dist;
                        nearestElev = pt.Coordinates.Altitude;
                        nearestWeight = pt.Weight;
                    }
                }
            });
            // Index 0 is the altitude and index 1 the weight; GetValue takes index 0.
            return new Distance[] { nearestElev, nearestWeight };
        }

        public Distance GetValue(Coordinates point)
        {
            return GetNearestElevation(point).First();
        }

        public Distance[] GetValues(Coordinates point)
        {
            return GetNearestElevation(point);
        }
    }
}
