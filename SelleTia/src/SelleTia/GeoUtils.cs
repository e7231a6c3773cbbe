using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;


namespace SelleTia
{
    /// <summary>
    /// Static helpers for spherical-earth geometry, gradients and point interpolation. Angles are
    /// in degrees unless stated, and gradients are percentages.
    /// </summary>
    public static class GeoUtils
    {
        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="angle">Angle to convert.</param>
        /// <returns>Angle in radians</returns>
        public static double DegToRad(double angle)
        {
            return (Math.PI * angle) / 180.0;
        }

        public static double RadToDeg(double angle)
        {
            // The factor is 180/π, so 1 radian is about 57.2958 degrees.
            return angle * (180.0 / Math.PI);
        }

        public static Distance GetDistance(Coordinates position1, Coordinates position2)
        {
            // Uses a spherical earth with mean radius 6371 km, so results differ slightly from
            // ellipsoidal distances.
            int R = 6371;    //  Earth radius, in kilometers.

            double lat1 = GeoUtils.DegToRad(position1.Latitude);
            double lon1 = GeoUtils.DegToRad(position1.Longitude);

            double lat2 = GeoUtils.DegToRad(position2.Latitude);
            double lon2 = GeoUtils.DegToRad(position2.Longitude);

            double dLat = lat2 - lat1;
            double dLon = lon2 - lon1;

            // This is the haversine term. With a 0.001 rad latitude difference and no longitude
            // difference, a ≈ 2.5e-7 and c = 0.001, which gives about 6371 m.
            double a = Math.Sin(dLat / 2.0) * Math.Sin(dLat / 2.0) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2.0) * Math.Sin(dLon / 2.0);
            // Atan2 keeps the result well conditioned when a is near 0 or 1, where an arcsine form
            // loses precision.
            double c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));

            // R is in kilometres, so the result is scaled by 1000 to give metres before converting
            // to the library's default units.
            double d = R * c * 1000.0;
            return new Distance(d, DistanceUnits.Meter).Convert(Distance.DefaultUnits);
        }

        public static Coordinates GetDestination(Coordinates startPoint, Distance distance, double bearing)
        {
            // The distance is converted to kilometres because the overload below divides by a
            // radius given in kilometres.
            return GeoUtils.GetDestination(startPoint, distance.ConvertTo(DistanceUnits.Kilometer), bearing);
        }

        public static Coordinates GetDestination(Coordinates startPoint, double distanceKM, double bearing)
        {
            // This must stay the same radius as GetDistance, or a destination and its measured
            // distance will disagree.
            int R = 6371;
            bearing = GeoUtils.DegToRad(bearing);
            double lat1 = GeoUtils.DegToRad(startPoint.Latitude);
            double lon1 = GeoUtils.DegToRad(startPoint.Longitude);
            // Dividing by the radius turns the arc length into an angle in radians. For example,
            // 6.371 km gives 0.001 rad.
            double angularDistance = distanceKM / R;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(angularDistance) + Math.Cos(lat1) * Math.Sin(angularDistance) * Math.Cos(bearing));
            double lon2 = lon1 + Math.Atan2(Math.Sin(bearing) * Math.Sin(angularDistance) * Math.Cos(lat1), Math.Cos(angularDistance) - Math.Sin(lat1) * Math.Sin(lat2));
            // Wraps the longitude into [-π, π). The added 3π keeps the operand positive, because %
            // keeps the sign of the left side in C#. For example, lon2 = 3.3 rad becomes about
            // -2.98 rad.
            lon2 = (lon2 + 3 * Math.PI) % (2 * Math.PI) - Math.PI;
            return new Coordinates(GeoUtils.RadToDeg(lat2), GeoUtils.RadToDeg(lon2), startPoint.Projection);
        }

        /// <summary>
        /// Returns the initial great-circle bearing from P1 to P2, in degrees clockwise from north.
        /// </summary>
        public static double GetHeading(Coordinates P1, Coordinates P2)
        {
            double lat1 = GeoUtils.DegToRad(P1.Latitude);
            double lat2 = GeoUtils.DegToRad(P2.Latitude);
            double lon1 = GeoUtils.DegToRad(P1.Longitude);
            double dLon = GeoUtils.DegToRad(P2.Longitude) - lon1;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            // Atan2 returns (-180, 180]. Adding 360 and taking the remainder maps it to [0, 360),
            // so -90 becomes 270.
            return (GeoUtils.RadToDeg(Math.Atan2(y, x)) + 360.0) % 360.0;
        }

        /// <summary>
        /// Only a sum above 360 is wrapped, and only once. Negative results, and sums of 720 or
        /// more, are returned as they are. A sum of exactly 360 stays 360.
        /// </summary>
        public static double AddOffSetToHeading(double CurrHeading, double offSet)
        {
            double heading = CurrHeading + offSet;
            if (heading > 360.0)
            {
                heading -= 360.0;
            }
            return heading;
        }

        /// <summary>
        /// The inverse form gives the drop as a positive percent. For example, from 110 to 100 over
        /// 200 gives 5. A zero distance yields infinity or NaN.
        /// </summary>
        public static double CalculateGradientInv(double initialElevation, double finalElevation, double distanceTravelled)
        {
            return (initialElevation - finalElevation) / distanceTravelled * 100.0;
        }

        public static double CalculateGradientInv(Distance initialElevation, Distance finalElevation, Distance distanceTravelled)
        {
            return (initialElevation - finalElevation) / distanceTravelled * 100;
        }

        /// <summary>
        /// Rise over run, as a percent. For example, from 100 to 110 over 200 gives 5. Elevation
        /// and distance must be in the same units.
        /// </summary>
        public static double CalculateGradient(double initialElevation, double finalElevation, double distanceTravelled)
        {
            return (finalElevation - initialElevation) / distanceTravelled * 100.0;
        }

        public static double CalculateGradient(Distance initialElevation, Distance finalElevation, Distance distanceTravelled)
        {
            return (finalElevation - initialElevation) / distanceTravelled * 100;
        }

        /// <summary>
        /// Horizontal run needed to climb height at grade percent. For example, a height of 5 at
        /// grade 5 gives 100. A grade of 0 gives infinity.
        /// </summary>
        public static double GetDistance(double grade, double height)
        {
            return (height / grade) * 100;
        }

        public static Distance GetDistance(double grade, Distance height)
        {
            return (height / grade) * 100;
        }

        /// <summary>
        /// Height gained over a run at grade percent. For example, 200 at grade 5 gives 10.
        /// </summary>
        public static double GetHeight(double grade, double distance)
        {
            return (distance / 100.0) * grade;
        }

        public static Distance GetHeight(double grade, Distance distance)
        {
            return (distance / 100) * grade;
        }

        /// <summary>
        /// Splits the leg p1→p2 into steps of offset along the initial heading, interpolating
        /// altitude linearly. The result always starts with p1 and ends with p2.
        /// </summary>
        public static List<Coordinates> GetPointsByOffset(Coordinates p1, Coordinates p2, Distance offset)
        {
            List<Coordinates> points = new List<Coordinates>();

            double heading = GetHeading(p1, p2);
            Distance distance = GetDistance(p1, p2);

            // Calculate the gradient between the two points to lay out the flat trajectory.
            double gradient = GeoUtils.CalculateGradient(p1.Altitude, p2.Altitude, distance);

            // Calculate how many equi-offset points can fit on the flat trajectory at the specified offset.
            int count = (int)(distance / offset);

            // Add the first element.
            points.Add(p1);
            // When the leg is no longer than the offset, only the two end points are returned.
            if (distance > offset)
            {
                // Each step starts from the last added point, so small bearing errors accumulate.
                // When the distance is an exact multiple of the offset, the final step lands on
                // p2, and p2 is then added again.
                for (int i = 0; i < count; i++)
                {
                    Coordinates coordinates = GeoUtils.GetDestination(points.Last<Coordinates>(), offset, heading);
                    // Altitude advances by offset × gradient / 100 per step. For example, a 10 m
                    // offset at 5% adds 0.5.
                    coordinates.Altitude = points.Last<Coordinates>().Altitude + offset * gradient / 100.0;
                    points.Add(coordinates);
                }
            }
            // And push the true last point, though it may not be on equal distance from the second to last point.
            points.Add(p2);
            return points;
        }

        /// <summary>
        /// Same walk as the Coordinates overload, but the weight is also interpolated linearly
        /// along the leg at its own gradient.
        /// </summary>
        public static List<WeightedCoordinates<Distance>> GetPointsByOffset(
            WeightedCoordinates<Distance> p1,
            WeightedCoordinates<Distance> p2,
            Distance offset)
        {
            List<WeightedCoordinates<Distance>> points = new List<WeightedCoordinates<Distance>>();

            double heading = GetHeading(p1.Coordinates, p2.Coordinates);
            Distance distance = GetDistance(p1.Coordinates, p2.Coordinates);

            // Calculate the gradient between the two points to lay out the flat trajectory.
            double gradient = GeoUtils.CalculateGradient(p1.Coordinates.Altitude, p2.Coordinates.Altitude, distance);
            double weightGradient = CalculateGradient(p1.Weight, p2.Weight, distance);

            // Calculate how many equi-offset points can fit on the flat trajectory at the specified offset.
            int count = (int)(distance / offset);

            // Add the first element.
            points.Add(p1);
            if (distance > offset)
            {
                for (int i = 0; i < count; i++)
                {
                    Coordinates coordinates = GeoUtils.GetDestination(points.Last<WeightedCoordinates<Distance>>().Coordinates, offset, heading);
                    coordinates.Altitude = points.Last<WeightedCoordinates<Distance>>().Coordinates.Altitude + offset * gradient / 100.0;
                    Distance weight = points.Last<WeightedCoordinates<Distance>>().Weight + offset * weightGradient / 100.0;
                    WeightedCoordinates<Distance> weightedCoordinates = new WeightedCoordinates<Distance>(coordinates, weight);
                    points.Add(weightedCoordinates);
                }
            }
            // And push the true last point, though it may not be on equal distance from the second to last point.
            points.Add(p2);
            return points;
        }

        /// <summary>
        /// Produces elevation1 followed by count values spaced at offset along the slope. Unlike
        /// GetPointsByOffset, elevation2 is not appended.
        /// </summary>
        public static List<Distance> GetIntermediateVerticalValues(
            Distance elevation1, Distance elevation2, Distance offset, Distance distance)
        {
            List<Distance> elevations = new List<Distance>();

            // Calculate the gradient between the two points to lay out the flat trajectory.
            double gradient = GeoUtils.CalculateGradient(elevation1, elevation2, distance);

            // Calculate how many equi-offset points can fit on the flat trajectory at the specified offset.
            int count = (int)(distance / offset);

            // Add the first element.
            elevations.Add(elevation1);

            for (int i = 0; i < count; i++)
            {
                elevations.Add(elevations.Last() + offset * gradient / 100.0);
            }
            return elevations;
        }

        /// <summary>
        /// Sums the leg lengths from indexFrom to indexTo. indexTo must be below Count. Equal or
        /// reversed indices give zero.
        /// </summary>
        public static Distance GetDistance(this List<Coordinates> points, int indexFrom, int indexTo)
        {
            Distance dist = new Distance(0.0);

            for (int i = indexFrom; i < indexTo; i++)
            {
                dist += GetDistance(points[i], points[i + 1]);
            }
            return dist;
        }

        /// <summary>
        /// Convert from a list of coordinates to a list of absolute distances along those coordinates
        /// </summary>
        /// <param name="points">The list of coordinates. Need not be projected</param>
        /// <returns>The absolute distances</returns>
        public static IList<Distance> GetDistances(this List<Coordinates> points)
        {
            // The result is cumulative: entry i is the path length from the first point to point
            // i. An empty list gives an empty array.
            Distance[] distances = new Distance[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                if (i == 0)
                    distances[i] = 0.0;
                else
                    distances[i] = distances[i - 1] + GetDistance(points[i - 1], points[i]);
            }
            return distances;
        }
    }
}
