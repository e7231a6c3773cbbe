/*
 * Measures the area of a four-point outline and places it against a line segment. Create checks
 * whether the side from point 0 to point 1 crosses the side from point 2 to point 3. If it does,
 * the outline is a bow tie and is split at the crossing into triangles; otherwise it is kept as
 * one quadrilateral. Area is set when each polygon is built, by Heron's formula for triangles and
 * the shoelace formula for quadrilaterals. GetPosition compares every vertex with the segment's
 * height at that vertex's X.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelleTia;

namespace VelbeTra.SmartSlope
{
    public class Polygon
    {
        public PolygonType Type { get; private set; }

        /// <summary>
        /// The list given at creation is kept as it is, and Points hands out a new read-only copy
        /// on each read.
        /// </summary>
        private IList<PointD> _Points;
        public double Area { get; private set; }
        public IReadOnlyList<PointD> Points { get { return _Points.ToList().AsReadOnly(); } }

        private Polygon()
        {
            // Only Create builds instances, so Type stays None only until a Create method runs.
            Type = PolygonType.None;
        }

        private void ValidatePoints()
        {
            if (_Points == null || _Points.Count < 4)
            {
                throw new ArgumentOutOfRangeException("ValidatePoints", "Minimum of Four points are required");
            }
        }
        private void ValidateQuadliteralPoints()
        {
            // The outline is rejected when points 1 and 2 differ in both X and Y at three
            // decimals, so that side must be vertical or horizontal.
            if (Math.Round(_Points[1].X, 3) != Math.Round(_Points[2].X, 3) && Math.Round(_Points[1].Y, 3) != Math.Round(_Points[2].Y, 3))
            {
                throw new ArgumentOutOfRangeException("ValidateQuadliteralPoints", "Continued Lines are expected either Clockwise or Counter Clockwise");
            }
        }

        private void CreateTriangle(IList<PointD> points)
        {
            _Points = points;
            Area = CalculateTriangleArea(points[0], points[1], points[2]);
            Type = PolygonType.Triangle;
        }

        private void CreateQuadlitereal(IList<PointD> points)
        {
            _Points = points;
            ValidateQuadliteralPoints();
            Area = CalculateQuadliteralArea(points[0], points[1], points[2], points[3]);
            Type = PolygonType.Quadliteral;
        }

        private static double CalculateTriangleArea(PointD p1, PointD p2, PointD p3)
        {
            // Heron's formula works from the three side lengths: sides 3, 4 and 5 give s = 6 and
            // sqrt(6·3·2·1) = 6.
            double a = PointD.Length(p1, p2);
            double b = PointD.Length(p2, p3);
            double c = PointD.Length(p3, p1);
            var s = (a + b + c) / 2.0;
            return Math.Sqrt(s * (s - a) * (s - b) * (s - c));
        }

        /// <summary>
        /// Function calculates the polygon position relative to the given line segment
        /// </summary>
        /// <param name="lineSegment">Line Segment the polygon points are compared against</param>
        /// <returns>Polygon position as Above/Below/Intersects/Crosses</returns>
        public PolygonSegmentPosition GetPosition(Segment lineSegment)
        {
            if(_Points.All(p=> p.Y > lineSegment.FindPointAt(p.X).Y))
            {
                return PolygonSegmentPosition.Above;
            }

            if (_Points.All(p => p.Y < lineSegment.FindPointAt(p.X).Y))
            {
                return PolygonSegmentPosition.Below;
            }

            // If a vertex lies exactly on the line and the others lie on both sides, the result is
            // Above | Intersects, not Crosses.
            if(_Points.Any(p => p.Y == lineSegment.FindPointAt(p.X).Y))
            {
                if (!_Points.Any(p => p.Y > lineSegment.FindPointAt(p.X).Y))
                    return PolygonSegmentPosition.Below | PolygonSegmentPosition.Intersects;
                else
                    return PolygonSegmentPosition.Above | PolygonSegmentPosition.Intersects;
            }
            return PolygonSegmentPosition.Crosses;
        }

        private static double CalculateQuadliteralArea(PointD p1, PointD p2, PointD p3, PointD p4)
        {
            // The shoelace formula holds only for an outline whose sides do not cross, and Abs
            // makes the winding order irrelevant. The unit square (0,0), (1,0), (1,1), (0,1) gives
            // |2 − 0| × 0.5 = 1.
            return Math.Abs((p1.X * p2.Y + p2.X * p3.Y + p3.X * p4.Y + p4.X * p1.Y - (p1.Y * p2.X + p2.Y * p3.X + p3.Y * p4.X + p4.Y * p1.X)) * 0.5);
        }

        private static IList<PointD> GetDistinctTrianglePoints(params PointD[] trianglePoints)
        {
            // Duplicates are found by PointD's own equality, so a crossing that lands on a corner
            // lowers the count.
            return trianglePoints.Distinct().ToList();
        }

        /// <summary>
        /// A polygon is made up of points where there could be only be atmost 4 points. They represents
        /// the boundaries of the polygon.
        /// Case1 occurs when the polygon lines intersects with each other, thus forming two triangles
        /// Case2 occurs when there is no intersection. Hence the polygon boundaries are equals to the polygon lines
        /// </summary>
        /// <returns>One or more polygons</returns>
        public static Polygon[] Create(IList<PointD> points)
        {
            IList<Polygon> polygons = new List<Polygon>();

            if (points == null || points.Count < 4)
            {
                throw new ArgumentOutOfRangeException("ValidatePoints", "Minimum of Four points are required");
            }
            // Points 0–1 and points 2–3 are the two sides tested for a crossing.
            if (PointD.LineSegementsIntersect(points[0], points[1], points[2], points[3], out PointD crossing))
            {
                var distinctPoints = GetDistinctTrianglePoints(points[0], points[1], points[2], points[3], crossing);

                // Five distinct points mean the crossing lies inside both sides, which gives one
                // triangle on each side of it. Three mean that two corners coincide at the
                // crossing. Any other count adds nothing, so the array comes back empty.
                if (distinctPoints.Count == 5)
                {
                    var polygon = new Polygon();
                    polygon.CreateTriangle(new[] { points[0], points[3], crossing });
                    polygons.Add(polygon);

                    polygon = new Polygon();
                    polygon.CreateTriangle(new[] { points[1], points[2], crossing });
                    polygons.Add(polygon);
                }
                else if(distinctPoints.Count == 3)
                {
                    var polygon = new Polygon();
                    polygon.CreateTriangle(distinctPoints);
                    polygons.Add(polygon);
                }
            }
            else
            {
                var polygon = new Polygon();
                polygon.CreateQuadlitereal(points);
                polygons.Add(polygon);
            }
            return polygons.ToArray();
        }

    }
}
