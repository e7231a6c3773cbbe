// Stand-in support: the path a stand-in GNSS receiver or grade controller moves along, in place of
// a machine driving over a field.
using System;

namespace Devices
{
    /// <summary>
    /// A straight drive from a start point at a fixed heading and speed. Each fix is computed from
    /// the time since the path was made, so every fix differs from the one before while moving.
    /// </summary>
    public sealed class DevicePath
    {
        private const double EarthRadius = 6371000;
        private readonly DateTime _Start = DateTime.UtcNow;

        /// <summary>
        /// The path from latitude and longitude in degrees, altitude in metres, heading in degrees
        /// from north and speed in metres a second.
        /// </summary>
        public DevicePath(double latitude, double longitude, double altitude, double heading, double speed)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Heading = heading;
            Speed = speed;
        }

        /// <summary>
        /// The start latitude in degrees.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// The start longitude in degrees.
        /// </summary>
        public double Longitude { get; }

        /// <summary>
        /// The altitude in metres, kept along the path.
        /// </summary>
        public double Altitude { get; }

        /// <summary>
        /// The course over ground in degrees from north.
        /// </summary>
        public double Heading { get; }

        /// <summary>
        /// The speed over ground in metres a second.
        /// </summary>
        public double Speed { get; }

        /// <summary>
        /// The position in degrees at the given time, reached by moving from the start along the
        /// heading on a sphere.
        /// </summary>
        public (double Latitude, double Longitude) At(DateTime utc)
        {
            double travelled = Speed * (utc - _Start).TotalSeconds / EarthRadius;
            double heading = Heading * Math.PI / 180;
            double latitude = Latitude * Math.PI / 180;
            double north = latitude + travelled * Math.Cos(heading);
            double east = travelled * Math.Sin(heading) / Math.Cos(latitude);
            return (north * 180 / Math.PI, Longitude + east * 180 / Math.PI);
        }
    }
}
