// Stand-in for the Android platform: Android.OS.Environment of Mono.Android.
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// The device's storage folders, which the stand-in keeps in the host's data folder.
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// The shared external storage root: the folder "sdcard" in the data folder that the
        /// host setting CALTANO_DATA_DIR names.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(HostSettings.ExternalStorageDirectory);
    }
}
