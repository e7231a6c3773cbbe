/*
 * Estimates values at any coordinate by inverse distance weighting over a fixed set of sample
 * points. The altitudes and any extra per-point value sets all go through the same weights.
 * GetValue and GetValues call GetIdwElevation with the instance's settings; that method asks
 * Nearest for the closest sample indices, which Nearest finds by filling the shared distance table
 * and sorting it with Quicksort, and GetIdWeight turns each distance into a weight.
 * CreateGridMatrix samples GetIdwElevation at cell centres over the samples' bounding box, and
 * GetCellElevation reads that grid back. All calls reuse one distance table, so calls on one
 * instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelleTia.Interpolation
{
    public class GridInterpolationMultiWeight : IInterpolator<Distance>
    {
        public List<Coordinates> RawPoints
        {
            get
            {
                return _RawPoints;
            }
        }

        public int NeighbourCount { get; private set; }

        public int NeighbourDistance { get; private set; }

        public int Power { get; private set; }

        public int CellSize { get; private set; }

        /// <summary>
        /// Scratch list of (sample index, distance to target) pairs, cleared and refilled by every
        /// Nearest call.
        /// </summary>
        List<KeyValuePair<int, double>> _DistTable;
        List<Coordinates> _RawPoints;
        /// <summary>
        /// Cell values indexed [row counted north from the south edge, column counted east from the
        /// west edge]; null until CreateGridMatrix allocates it.
        /// </summary>
        double[,] _GridMatrix;
        Extents _GridExtents;
        /// <summary>
        /// Value sets parallel to RawPoints: index 0 holds the altitudes and later entries the
        /// extra weight arrays, each with one entry per point at the same index.
        /// </summary>
        List<double[]> _WeightValues;
        int counter;

        /// <summary>
        /// A neighbourDistance of -1 means no distance limit. CellSize is divided directly into the
        /// distances GeoUtils.GetDistance returns.
        /// </summary>
        public GridInterpolationMultiWeight(List<Coordinates> rawPoints, int neighbourCount = 12, int neighourDistance = -1, int power = 2, int cellSize = 6)
        {
            _RawPoints = rawPoints ?? throw new ArgumentNullException(nameof(rawPoints));
            NeighbourCount = neighbourCount;
            NeighbourDistance = neighourDistance;
            Power = power;
            CellSize = cellSize;
            _DistTable = new List<KeyValuePair<int, double>>(rawPoints.Count);
            // Each point's altitude is read into a double array now, so later changes to a point's
            // altitude are not seen by this instance.
            _WeightValues = new List<double[]>() { rawPoints.Select(r => r.Altitude.Value).ToArray() };
        }

        /// <summary>
        /// Runs the default constructor first (12 neighbours, no limit, power 2, cell size 6), so
        /// the altitude set is already at index 0 when the extra sets are appended.
        /// </summary>
        public GridInterpolationMultiWeight(List<Coordinates> rawPoints, params double[][] weights) : this(rawPoints)
        {
            if (weights == null)
            {
                throw new ArgumentNullException(nameof(weights));
            }
            // Null arrays pass this check and are dropped below, so two arrays with one null give
            // two value sets in total, not three.
            if (weights.Any(w => w != null && w.Length != rawPoints.Count))
            {
                throw new ArgumentException("Number of Weights should be equal to number of points");
            }
            _WeightValues.AddRange(weights.Where(w => w != null).ToList());
        }

        /// <summary>
        /// Returns one value per value set, altitude first. All zeros come back when there are no
        /// points, when no neighbour lies within neighbourDistance, or when any error occurs, since
        /// errors are swallowed.
        /// </summary>
        public double[] GetIdwElevation(Coordinates point, int neighbourCount, int neighbourDistance, int power)
        {
            double[] elevations = new double[_WeightValues.Count];
            try
            {
                //Setup
                int[] nearests = Nearest(point, neighbourCount);
                // Nearest returns null when there are no sample points.
                if (nearests == null || nearests.Length == 0)
                {
                    return elevations;
                }
                // A point on a sample takes that sample's values.
                if ((double)GeoUtils.GetDistance(point, RawPoints[nearests[0]]) == 0)
                {
                    return _WeightValues.Select(v => v[nearests[0]]).ToArray();
                }
                int i;
                //Interpolate
                if (neighbourDistance != -1)
                {
                    // Neighbours beyond the limit are marked -1 in place rather than removed, and
                    // the weighting loop skips them. If every slot is marked, no weight
                    // accumulates and all zeros come back.
                    for (int x = 0; x < nearests.Length; x++)
                    {
                        i = nearests[x];
                        if ((double)GeoUtils.GetDistance(point, RawPoints[i]) <= neighbourDistance)
                        {
                            nearests[x] = i;
                        }
                        else
                        {
                            nearests[x] = -1;
                        }
                    }
                }
                double[] spotValues = new double[_WeightValues.Count];
                double weightsOfPoints = 0;
                double weightOfPoint = 0;
                for (int n = 0; n < nearests.Length; n++)
                {
                    if (nearests[n] == -1)
                    {
                        continue;
                    }
                    // Example with power 2: neighbours 1 and 2 away with altitudes 10 and 20 get
                    // weights 1 and 0.25, giving (10 + 5) / 1.25 = 12. Each extra set is averaged
                    // with those same weights.
                    weightOfPoint = GetIdWeight(point, RawPoints[nearests[n]], power);
                    weightsOfPoints += weightOfPoint;
                    for (int w = 0; w < _WeightValues.Count; w++)
                    {
                        spotValues[w] += weightOfPoint * _WeightValues[w][nearests[n]];
                    }
                }
                if (weightsOfPoints > 0)
                {
                    for (int w = 0; w < _WeightValues.Count; w++)
                    {
                        elevations[w] = spotValues[w] / weightsOfPoints;
                    }
                }
            }
            catch (Exception)
            { }
            return elevations;
        }

        private double GetIdWeight(Coordinates point, Coordinates testPoint, double power)
        {
            double distance = (double)GeoUtils.GetDistance(point, testPoint);
            // The int power is widened to double; a power of 0 gives every neighbour weight 1, a
            // plain mean.
            double weight = 1 / Math.Pow(distance, power);
            // A point exactly on a sample gives an infinite weight; it is capped at 1 so the
            // division stays finite.
            if (double.IsInfinity(weight) || double.IsNaN(weight)) { weight = 1; }
            return weight;
        }

        private int[] Nearest(Coordinates target, int neighbourCount)
        {
            int[] result = null;
            _DistTable.Clear();
            // Every sample is measured, so each call costs one distance per point plus the sort.
            for (int index = 0; index < RawPoints.Count; index++)
            {
                _DistTable.Add(new KeyValuePair<int, double>(index, (double)GeoUtils.GetDistance(RawPoints[index], target)));
            }
            // With fewer points than neighbourCount all of them are returned.
            if (_DistTable.Count > 0)
            {
                // Sorted ascending, so the result starts with the nearest sample; equal distances
                // come out in no set order.
                Quicksort(elements: _DistTable, left: 0, right: _DistTable.Count - 1);
                // Take stops early when there are fewer points. A neighbourCount of 0 yields an
                // empty array, which the caller treats like no points.
                result = _DistTable.Take(neighbourCount).Select(d => d.Key).ToArray();
            }
            return result;
        }

        /// <summary>
        /// Exceptions are swallowed and true is returned either way; an empty RawPoints throws at
        /// First and leaves the grid as it was.
        /// </summary>
        private bool CreateGridMatrix()
        {
            try
            {
                Console.WriteLine("******Grid Matrix Start...*****");
                Coordinates firstPoint = RawPoints.First();
                double minLat = firstPoint.Latitude, maxLat = firstPoint.Latitude, minLon = firstPoint.Longitude, maxLon = firstPoint.Longitude;
                foreach (var item in RawPoints)
                {
                    if (item.Latitude < minLat)
                    {
                        minLat = item.Latitude;
                    }
                    if (item.Latitude > maxLat)
                    {
                        maxLat = item.Latitude;
                    }
                    if (item.Longitude < minLon)
                    {
                        minLon = item.Longitude;
                    }
                    if (item.Longitude > maxLon)
                    {
                        maxLon = item.Longitude;
                    }
                }
                _GridExtents = new Extents(minLat, minLon, maxLat, maxLon);
                // Counts round the extent over CellSize: a width of 40 with CellSize 6 gives 6.67,
                // so 7 columns. A height of 15 gives 2.5, which Math.Round takes to the even 2
                // rows.
                int width = (int)Math.Round(((double)_GridExtents.Width / CellSize));
                int height = (int)Math.Round(((double)_GridExtents.Height / CellSize));
                // Cells are placed by stepping from the south-west corner along these two
                // headings: east along the bottom edge and north up the west edge.
                double eastHeading = GeoUtils.GetHeading(_GridExtents.BottomLeft, _GridExtents.BottomRight);
                double northHeading = GeoUtils.GetHeading(_GridExtents.BottomLeft, _GridExtents.TopLeft);
                _GridMatrix = new double[height, width];
                double currentLat = 0;
                double currentLon = 0;
                double currentElevation = 0;
                Coordinates tempPoint;
                // One Coordinates object is reused for every cell, with its latitude and longitude
                // overwritten before each GetIdwElevation call.
                Coordinates currentCoordinates = new Coordinates();
                for (int h = 0; h < height; h++)
                {
                    if (h == 0)
                    {
                        // Row h is centred h*CellSize + CellSize/2 north of the corner; the h = 0
                        // branch gives the same distance. CellSize/2 is integer division, so 6
                        // gives 3 and 5 gives 2, and the sum is converted from
                        // Distance.DefaultUnits to kilometres.
                        tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert(h + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), northHeading);
                    }
                    else
                    {
                        tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert((h * CellSize) + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), northHeading);
                    }
                    // Only the latitude of the northward step is kept; the longitude comes from
                    // the eastward step along the bottom edge.
                    currentLat = tempPoint.Latitude;
                    for (int w = 0; w < width; w++)
                    {
                        if (w == 0)
                        {
                            tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert(w + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), eastHeading);
                        }
                        else
                        {
                            tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert((w * CellSize) + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), eastHeading);
                        }
                        currentLon = tempPoint.Longitude;
                        currentCoordinates.Latitude = currentLat;
                        currentCoordinates.Longitude = currentLon;
                        // Uses fixed settings (12 neighbours, no limit, power 2) rather than the
                        // instance's properties, and keeps only the altitude set.
                        currentElevation = GetIdwElevation(currentCoordinates, 12, -1, 2).First();
                        _GridMatrix[h, w] = currentElevation;
                    }
                }
                Console.WriteLine("******Grid Matrix End******");
            }
            catch (Exception)
            { }
            return true;
        }

        /// <summary>
        /// Requires CreateGridMatrix to have filled _GridMatrix and the point to fall inside it;
        /// otherwise the array access throws.
        /// </summary>
        private double GetCellElevation(Coordinates point)
        {
            double distanceFromWest = (double)GeoUtils.GetDistance(point, new Coordinates(point.Latitude, _GridExtents.BottomLeft.Longitude));
            double distanceFromSouth = (double)GeoUtils.GetDistance(point, new Coordinates(_GridExtents.BottomLeft.Latitude, point.Longitude));
            // Distance over CellSize, rounded: 10 from the west edge with CellSize 6 gives 1.67,
            // which becomes column 2.
            int x = (int)Math.Round((distanceFromWest / CellSize));
            int y = (int)Math.Round((distanceFromSouth / CellSize));
            return _GridMatrix[y, x];
        }

        /// <summary>
        /// In-place quicksort of elements[left..right] inclusive, by ascending Value, using a
        /// middle pivot. ElementAt on a List goes through its indexer.
        /// </summary>
        private void Quicksort(List<KeyValuePair<int, double>> elements, int left, int right)
        {
            int i = left, j = right;
            // Compare to the value in the middle of the list.
            KeyValuePair<int, double> pivot = elements.ElementAt((left + right) / 2);
            while (i <= j)
            {
                while (elements.ElementAt(i).Value.CompareTo(pivot.Value) < 0) { i++; }
                while (elements.ElementAt(j).Value.CompareTo(pivot.Value) > 0) { j--; }
                // Swapping only while i <= j keeps everything left of i no greater than the pivot
                // and everything right of j no smaller, before each side recurses.
                if (i <= j)
                {
                    // Swap
                    var tmp = elements.ElementAt(i);
                    elements[i] = elements[j];
                    elements[j] = tmp;
                    i++;
                    j--;
                }
            }// while
             // Recursive calls.
            if (left < j)
            {
                Quicksort(elements, left, j);
            }
            if (i < right)
            {
                Quicksort(elements, i, right);
            }
        }

        /// <summary>
        /// Altitude result only; it is zero when nothing could be interpolated.
        /// </summary>
        public Distance GetValue(Coordinates point)
        {
            return GetIdwElevation(point, NeighbourCount, NeighbourDistance, Power).First();
        }

        /// <summary>
        /// One Distance per value set, in constructor order with the altitude first.
        /// </summary>
        public Distance[] GetValues(Coordinates point)
        {
            return GetIdwElevation(point, NeighbourCount, NeighbourDistance, Power).Select(e => ((Distance)e)).ToArray();
        }
    }
}
