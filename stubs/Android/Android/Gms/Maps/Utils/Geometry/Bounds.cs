// Stand-in for the Google Maps Android API utility library: com.google.maps.android.geometry.Bounds
// as Xamarin binds it (Android.Gms.Maps.Utils.Geometry.Bounds), written from the app's calls.
namespace Android.Gms.Maps.Utils.Geometry
{
    /// <summary>
    /// A rectangle in plane coordinates.
    /// </summary>
    public class Bounds : Java.Lang.Object
    {
        /// <summary>
        /// Creates the rectangle.
        /// </summary>
        public Bounds(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }

        /// <summary>
        /// Least x.
        /// </summary>
        public double MinX { get; }

        /// <summary>
        /// Greatest x.
        /// </summary>
        public double MaxX { get; }

        /// <summary>
        /// Least y.
        /// </summary>
        public double MinY { get; }

        /// <summary>
        /// Greatest y.
        /// </summary>
        public double MaxY { get; }
    }
}
