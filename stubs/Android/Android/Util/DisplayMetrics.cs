// Stand-in for the Android platform: Android.Util.DisplayMetrics of Mono.Android.
using Android.Runtime;

namespace Android.Util
{
    /// <summary>
    /// The screen's size in pixels: 2400 x 1080 for the landscape phone, 1600 x 2560 for the
    /// large tablet (host setting CALTANO_SCREEN).
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Creates the metrics of the host's screen setting.
        /// </summary>
        public DisplayMetrics()
        {
            bool large = HostSettings.LargeScreen;
            WidthPixels = large ? 1600 : 2400;
            HeightPixels = large ? 2560 : 1080;
            Density = large ? 2f : 2.625f;
        }

        /// <summary>
        /// The screen's width in pixels.
        /// </summary>
        public int WidthPixels { get; set; }

        /// <summary>
        /// The screen's height in pixels.
        /// </summary>
        public int HeightPixels { get; set; }

        /// <summary>
        /// Pixels per density-independent pixel.
        /// </summary>
        internal float Density { get; set; }
    }
}
