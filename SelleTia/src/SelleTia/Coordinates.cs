using System;

namespace SelleTia
{
    /// <summary>
    /// A geographic position in decimal degrees with its altitude. A position at 0,0 is null, so
    /// a default Coordinates is null.
    /// </summary>
    [Serializable]
    public struct Coordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Distance Altitude;

        public string Projection { get; set; }

        public bool IsNull
        {
            get { return Latitude == 0 && Longitude == 0; }
        }

        public Coordinates(double latitude, double longitude) : this(latitude, longitude, new Distance())
        {
        }

        public Coordinates(double latitude, double longitude, string projection) : this(latitude, longitude)
        {
            Projection = projection;
        }

        public Coordinates(double latitude, double longitude, Distance altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Projection = null;
        }

        /// <summary>
        /// Clears the position back to null.
        /// </summary>
        public void Empty()
        {
            this = new Coordinates();
        }
    }
}
