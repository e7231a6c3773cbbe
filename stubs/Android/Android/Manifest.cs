// Stand-in for the Android platform: Android.Manifest of Mono.Android.
namespace Android
{
    /// <summary>
    /// Names used in the app's manifest.
    /// </summary>
    public sealed class Manifest
    {
        private Manifest()
        {
        }

        /// <summary>
        /// Permission names; the values are Android's.
        /// </summary>
        public sealed class Permission
        {
            /// <summary>
            /// Precise location.
            /// </summary>
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";

            /// <summary>
            /// Locations stored in media files.
            /// </summary>
            public const string AccessMediaLocation = "android.permission.ACCESS_MEDIA_LOCATION";

            /// <summary>
            /// Connecting to paired Bluetooth devices.
            /// </summary>
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";

            /// <summary>
            /// Discovering Bluetooth devices.
            /// </summary>
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";

            /// <summary>
            /// Writing shared storage.
            /// </summary>
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";

            private Permission()
            {
            }
        }
    }
}
