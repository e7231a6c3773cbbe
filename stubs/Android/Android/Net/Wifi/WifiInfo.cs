// Stand-in for the Android platform: Android.Net.Wifi.WifiInfo of Mono.Android.
namespace Android.Net.Wifi
{
    /// <summary>
    /// The state of the current Wi-Fi connection.
    /// </summary>
    public sealed class WifiInfo
    {
        private readonly string _Ssid;

        internal WifiInfo(string ssid)
        {
            _Ssid = ssid;
        }

        /// <summary>
        /// The network's name in double quotes, as Android reports a UTF-8 SSID, or
        /// "&lt;unknown ssid&gt;" when not connected.
        /// </summary>
        public string SSID => _Ssid == null ? "<unknown ssid>" : "\"" + _Ssid + "\"";
    }
}
