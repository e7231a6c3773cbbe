// Stand-in for the Google Maps Android API utility library: com.google.maps.android.heatmaps.Gradient
// as Xamarin binds it (Android.Gms.Maps.Utils.HeatMaps.Gradient), written from the app's calls.
namespace Android.Gms.Maps.Utils.HeatMaps
{
    /// <summary>
    /// The colours of a heatmap: each colour (ARGB) is reached at its start point, a fraction of
    /// the maximum intensity; start points ascend.
    /// </summary>
    public class Gradient : Java.Lang.Object
    {
        /// <summary>
        /// Creates the gradient; throws IllegalArgumentException when the arrays differ in length
        /// or are empty, as the utility library does.
        /// </summary>
        public Gradient(int[] colors, float[] startPoints)
        {
            if (colors.Length != startPoints.Length)
            {
                throw new Java.Lang.IllegalArgumentException("colors and startPoints should be same length");
            }
            if (colors.Length == 0)
            {
                throw new Java.Lang.IllegalArgumentException("No colors have been defined");
            }
            Colors = (int[])colors.Clone();
            StartPoints = (float[])startPoints.Clone();
        }

        internal int[] Colors { get; }

        internal float[] StartPoints { get; }
    }
}
