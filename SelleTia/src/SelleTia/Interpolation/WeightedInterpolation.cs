/*
 * Estimates the altitude at any coordinate by inverse distance weighting over a fixed list of
 * sample points, with Extents describing their bounding box. GetValue calls GetIdwElevation with
 * the instance's settings; that method gets the closest sample indices from Nearest, which sorts a
 * shared distance table with Quicksort, and weighs each one through GetIdWeight. CreateGridMatrix
 * fills a grid of cell-centre estimates over the Extents of the samples, and GetCellElevation
 * looks cells up by distance from the west and south edges. Calls share one distance table and
 * must not overlap on one instance.
 */
using SelleTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelleTia.Interpolation
{
    public class WeightedInterpolation : IInterpolator<Distance>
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
        /// Scratch (index, distance) list reused by every Nearest call.
        /// </summary>
        List<KeyValuePair<int, double>> distTable;
        List<Coordinates> _RawPoints;
        double[,] _GridMatrix;
        Extents _GridExtents;
        int counter;

        object thisLock = new object();

        /// <summary>
        /// rawPoints is stored without a null check, so a null list fails at the Count read below.
        /// A neighbourDistance of -1 means no distance limit.
        /// </summary>
        public WeightedInterpolation(List<Coordinates> rawPoints, int neighbourCount = 12, int neighourDistance = -1, int power = 2, int cellSize = 6)
        {
            _RawPoints = rawPoints;
            NeighbourCount = neighbourCount;
            NeighbourDistance = neighourDistance;
            Power = power;
            CellSize = cellSize;
            distTable = new List<KeyValuePair<int, double>>(rawPoints.Count);
        }

        /// <summary>
        /// Returns -1 when there are no points, when no neighbour lies within neighbourDistance, or
        /// when any error occurs; callers cannot tell that -1 from a real altitude of -1.
        /// </summary>
        public double GetIdwElevation(Coordinates point, int neighbourCount, int neighbourDistance, int power)
        {
            double spot = -1;
            try
            {
                //Setup
                int[] nearests = Nearest(point, neighbourCount);
                // Nearest returns null when there are no sample points.
                if (nearests == null || nearests.Length == 0)
                {
                    return -1;
                }
                // A point on a sample takes that sample's altitude.
                if ((double)GeoUtils.GetDistance(point, RawPoints[nearests[0]]) == 0)
                {
                    // nearests[0] is the closest sample after the ascending sort, so a zero
                    // distance there means the point sits on a sample.
                    return RawPoints[nearests[0]].Altitude.Value;
                }
                int i;
                //Interpolate
                if (neighbourDistance != -1)
                {
                    // Neighbours beyond the limit are marked -1 in place; if all are marked, the
                    // weight sum stays 0 and spot keeps -1.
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
                double spotValue = 0;
                double weightsOfPoints = 0;
                double weightOfPoint = 0;
                for (int n = 0; n < nearests.Length; n++)
                {
                    if (nearests[n] == -1)
                    {
                        continue;
                    }
                    // Example with power 2: neighbours 2 and 4 away with altitudes 100 and 40 get
                    // weights 0.25 and 0.0625, so (25 + 2.5) / 0.3125 = 88.
                    weightOfPoint = GetIdWeight(point, RawPoints[nearests[n]], power);
                    spotValue += weightOfPoint * RawPoints[nearests[n]].Altitude.Value;
                    weightsOfPoints += weightOfPoint;
                }
                if (weightsOfPoints > 0)
                {
                    spot = spotValue / weightsOfPoints;
                }
            }
            catch (Exception)
            {
                ;
            }
            return spot;
        }

        private double GetIdWeight(Coordinates point, Coordinates testPoint, double power)
        {
            double distance = (double)GeoUtils.GetDistance(point, testPoint);
            double weight = 1 / Math.Pow(distance, power);
            // A zero distance makes 1/0 infinite; replacing it with 1 keeps the sum finite.
            if (double.IsInfinity(weight) || double.IsNaN(weight)) { weight = 1; }
            return weight;
        }

        private int[] Nearest(Coordinates target, int neighbourCount)
        {
            int[] result = null;
            distTable.Clear();
            for (int index = 0; index < RawPoints.Count; index++)
            {
                // Each call measures the distance to every sample.
                distTable.Add(new KeyValuePair<int, double>(index, (double)GeoUtils.GetDistance(RawPoints[index], target)));
            }
            // Fewer points than neighbourCount yields all of them.
            if (distTable.Count > 0)
            {
                // After the ascending sort, Take returns at most neighbourCount indices, nearest
                // first.
                Quicksort(elements: distTable, left: 0, right: distTable.Count - 1);
                result = distTable.Take(neighbourCount).Select(d => d.Key).ToArray();
            }
            return result;
        }

        /// <summary>
        /// Exceptions are swallowed and true is returned either way; an empty RawPoints throws at
        /// First and leaves the grid unset.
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
                // Rounded counts: a width of 33 with CellSize 6 gives 5.5, which Math.Round takes
                // to the even 6 columns.
                int width = (int)Math.Round(((double)_GridExtents.Width / CellSize));
                int height = (int)Math.Round(((double)_GridExtents.Height / CellSize));
                double eastHeading = GeoUtils.GetHeading(_GridExtents.BottomLeft, _GridExtents.BottomRight);
                double northHeading = GeoUtils.GetHeading(_GridExtents.BottomLeft, _GridExtents.TopLeft);
                _GridMatrix = new double[height, width];
                double currentLat = 0;
                double currentLon = 0;
                double currentElevation = 0;
                Coordinates tempPoint;
                Coordinates currentCoordinates = new Coordinates();
                for (int h = 0; h < height; h++)
                {
                    if (h == 0)
                    {
                        // Row h is centred h*CellSize + CellSize/2 north of the corner, converted
                        // from Distance.DefaultUnits to kilometres; with CellSize 6, row 1 sits at
                        // 9.
                        tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert(h + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), northHeading);
                    }
                    else
                    {
                        tempPoint = GeoUtils.GetDestination(_GridExtents.BottomLeft, Distance.Convert((h * CellSize) + (CellSize / 2), Distance.DefaultUnits, DistanceUnits.Kilometer), northHeading);
                    }
                    // Latitude comes from the northward step; longitude comes from the eastward
                    // step along the bottom edge.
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
                        // Uses fixed settings (12 neighbours, no limit, power 2); a cell with no
                        // result stores -1.
                        currentElevation = GetIdwElevation(currentCoordinates, 12, -1, 2);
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
        /// Requires a built grid and a point inside it, or the array access throws; the indices are
        /// distance over CellSize, rounded.
        /// </summary>
        private double GetCellElevation(Coordinates point)
        {
            double distanceFromWest = (double)GeoUtils.GetDistance(point, new Coordinates(point.Latitude, _GridExtents.BottomLeft.Longitude));
            double distanceFromSouth = (double)GeoUtils.GetDistance(point, new Coordinates(_GridExtents.BottomLeft.Latitude, point.Longitude));
            int x = (int)Math.Round((distanceFromWest / CellSize));
            int y = (int)Math.Round((distanceFromSouth / CellSize));
            return _GridMatrix[y, x];
        }

        /// <summary>
        /// In-place quicksort of elements[left..right] inclusive, by ascending Value, around a
        /// middle pivot.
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

        public Distance GetValue(Coordinates point)
        {
            // The double converts to Distance, and -1 here may mean no result.
            return GetIdwElevation(point, NeighbourCount, NeighbourDistance, Power);
        }

        public Distance[] GetValues(Coordinates point)
        {
            return new Distance[] { GetValue(point) };
        }
    }

    /// <summary>
    /// Latitude/longitude box whose four corners come from the minimum and maximum values. Width is
    /// measured along the southern edge and Height along the western edge, as GeoUtils.GetDistance
    /// returns them.
    /// </summary>
    public class Extents
    {
        public Coordinates BottomLeft { get; private set; }
        public Coordinates TopRight { get; private set; }
        public Coordinates BottomRight { get; private set; }
        public Coordinates TopLeft { get; private set; }
        public Distance Width { get; private set; }
        public Distance Height { get; private set; }

        public Extents(double minLat, double minLng, double maxLat, double maxLng)
        {
            this.BottomLeft = new Coordinates(minLat, minLng);
            this.TopRight = new Coordinates(maxLat, maxLng);
            this.BottomRight = new Coordinates(minLat, maxLng);
            this.TopLeft = new Coordinates(maxLat, minLng);
            Width = GeoUtils.GetDistance(BottomRight, BottomLeft);
            Height = GeoUtils.GetDistance(BottomLeft, TopLeft);
        }
    }
}
