// Stand-in for the Google Maps Android API utility library:
// com.google.maps.android.heatmaps.WeightedLatLng as Xamarin binds it
// (Android.Gms.Maps.Utils.HeatMaps.WeightedLatLng), written from the app's calls.
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps.Utils.HeatMaps
{
    /// <summary>
    /// A heatmap point with its weight.
    /// </summary>
    public class WeightedLatLng : Java.Lang.Object
    {
        /// <summary>
        /// Creates the point; a negative intensity counts as 1, as the utility library does.
        /// </summary>
        public WeightedLatLng(LatLng latLng, double intensity)
        {
            Position = latLng;
            Weight = intensity >= 0 ? intensity : 1;
        }

        internal LatLng Position { get; }

        internal double Weight { get; }
    }
}
