// Stand-in for the Android platform: the host settings that take the place of the device's
// storage, paired Bluetooth devices and Wi-Fi network.
using System;
using System.IO;

namespace Android.Runtime
{
    /// <summary>
    /// Reads the host settings from environment variables each time they are asked for, so a
    /// change takes effect at once.
    /// </summary>
    internal static class HostSettings
    {
        /// <summary>
        /// The folder that holds the device's storage; default ~/.caltano.
        /// </summary>
        public const string DataDirectoryVariable = "CALTANO_DATA_DIR";

        /// <summary>
        /// The bonded Bluetooth devices as "name|address|port;name|address|port", where port is
        /// the TCP port on 127.0.0.1 that stands in for the device's serial port.
        /// </summary>
        public const string BluetoothDevicesVariable = "CALTANO_BT_DEVICES";

        /// <summary>
        /// The SSID of the Wi-Fi network the device is connected to; unset or empty means none.
        /// </summary>
        public const string WifiSsidVariable = "CALTANO_WIFI_SSID";

        /// <summary>
        /// The screen: "large" for a large portrait tablet; anything else, or unset, for a
        /// landscape phone.
        /// </summary>
        public const string ScreenVariable = "CALTANO_SCREEN";

        /// <summary>
        /// The full path of the device's storage folder.
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                string dir = System.Environment.GetEnvironmentVariable(DataDirectoryVariable);
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".caltano");
                }
                return Path.GetFullPath(dir);
            }
        }

        /// <summary>
        /// The root of the shared external storage ("/sdcard"): the folder "sdcard" in the data
        /// folder, created when first asked for.
        /// </summary>
        public static string ExternalStorageDirectory
        {
            get
            {
                string dir = Path.Combine(DataDirectory, "sdcard");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The app's cache folder: "cache" in the data folder, created when first asked for.
        /// </summary>
        public static string CacheDirectory
        {
            get
            {
                string dir = Path.Combine(DataDirectory, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The folder of the shared preferences files: "shared_prefs" in the data folder.
        /// </summary>
        public static string SharedPreferencesDirectory => Path.Combine(DataDirectory, "shared_prefs");

        /// <summary>
        /// True when the screen setting asks for a large tablet.
        /// </summary>
        public static bool LargeScreen => string.Equals(System.Environment.GetEnvironmentVariable(ScreenVariable), "large", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The raw bonded-devices setting, or an empty string.
        /// </summary>
        public static string BluetoothDevices => System.Environment.GetEnvironmentVariable(BluetoothDevicesVariable) ?? string.Empty;

        /// <summary>
        /// The current SSID, or null when the setting is unset or empty.
        /// </summary>
        public static string WifiSsid
        {
            get
            {
                string ssid = System.Environment.GetEnvironmentVariable(WifiSsidVariable);
                return string.IsNullOrEmpty(ssid) ? null : ssid;
            }
        }
    }
}
