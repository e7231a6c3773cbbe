// Stand-in for the Android platform: Android.Net.Wifi.WifiManager of Mono.Android.
using Android.Runtime;

namespace Android.Net.Wifi
{
    /// <summary>
    /// The Wi-Fi system service. Wi-Fi is on; the network is the one of the host setting
    /// CALTANO_WIFI_SSID.
    /// </summary>
    public sealed class WifiManager : Java.Lang.Object
    {
        internal WifiManager()
        {
        }

        /// <summary>
        /// Always true: the host's Wi-Fi is on.
        /// </summary>
        public bool IsWifiEnabled => true;

        /// <summary>
        /// The current connection, read from the host setting when asked for.
        /// </summary>
        public WifiInfo ConnectionInfo => new WifiInfo(HostSettings.WifiSsid);
    }
}
