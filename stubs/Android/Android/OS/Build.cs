// Stand-in for the Android platform: Android.OS.Build of Mono.Android.
namespace Android.OS
{
    /// <summary>
    /// Facts about the device's build.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// The platform version.
        /// </summary>
        public static class VERSION
        {
            /// <summary>
            /// The API level the stand-in behaves as: Android 13.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
