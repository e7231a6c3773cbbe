// Stand-in for the Android platform: Android.Locations.Location of Mono.Android.
namespace Android.Locations
{
    /// <summary>
    /// A position fix.
    /// </summary>
    public class Location : Java.Lang.Object
    {
        /// <summary>
        /// Creates an empty fix from the provider.
        /// </summary>
        public Location(string provider)
        {
            Provider = provider;
        }

        /// <summary>
        /// The provider's name.
        /// </summary>
        internal string Provider { get; }

        /// <summary>
        /// The latitude in degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// The longitude in degrees.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// The altitude in metres.
        /// </summary>
        public double Altitude { get; set; }

        /// <summary>
        /// The bearing in degrees.
        /// </summary>
        public float Bearing { get; set; }
    }
}
