// Stand-in for the Android platform: Android.Content.Res.Configuration of Mono.Android.
using Android.Runtime;

namespace Android.Content.Res
{
    /// <summary>
    /// The device configuration: a landscape phone, or a large portrait tablet when the host
    /// setting CALTANO_SCREEN is "large".
    /// </summary>
    public class Configuration : Java.Lang.Object
    {
        internal Configuration()
        {
            bool large = HostSettings.LargeScreen;
            ScreenLayout = large ? ScreenLayout.SizeLarge : ScreenLayout.SizeNormal;
            SmallestScreenWidthDp = large ? 800 : 411;
        }

        /// <summary>
        /// The screen's size class.
        /// </summary>
        public ScreenLayout ScreenLayout { get; set; }

        /// <summary>
        /// The screen's shorter side in density-independent pixels.
        /// </summary>
        public int SmallestScreenWidthDp { get; set; }
    }
}
