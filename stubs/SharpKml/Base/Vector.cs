// Stand-in for the SharpKml library, written from its callers in CaltaNo: a geographic
// position as KML coordinates hold it.
namespace SharpKml.Base
{
    /// <summary>
    /// A position in degrees with an optional altitude in meters. The constructor takes latitude
    /// first, while KML text writes the tuple as longitude,latitude[,altitude].
    /// </summary>
    public sealed class Vector
    {
        /// <summary>
        /// A position without altitude, as a two-value KML tuple gives it.
        /// </summary>
        internal Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// A position with latitude and longitude in degrees and altitude in meters.
        /// </summary>
        public Vector(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        /// <summary>
        /// Latitude in degrees, positive north.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Longitude in degrees, positive east.
        /// </summary>
        public double Longitude { get; }

        /// <summary>
        /// Altitude in meters, or null when the coordinate has none.
        /// </summary>
        public double? Altitude { get; }
    }
}
