/*
 * Polls the Android WifiManager once a second and publishes whether Wi-Fi is on, the connected
 * SSID and whether it contains the expected SSID as change-notifying properties. Each setter
 * raises PropertyChanged only when its value changes, and CorrectSsid also raises
 * ContollerSsidConnectionStatus, so listeners hear transitions rather than every poll. These
 * events are raised on the timer's thread-pool thread.
 */
using System.ComponentModel;
using Android.Content;
using Android.Net.Wifi;
using System;
using System.Threading;
using AndroidWifiInfo = Android.Net.Wifi.WifiInfo;

using DrataNix;


namespace GradingAssistDemo.Droid
{
	public class WifiInfo : IWifiInfo, INotifyPropertyChanged
	{
        Context context;
		/// <summary>
		/// Static, so every instance uses the manager fetched by the most recently constructed one.
		/// </summary>
		static WifiManager _wifi;
		string _expectedSsid;
		Timer _timer;

		/// <summary>
		/// Name of WifiEnabled Property.
		/// </summary>
		public const string WifiEnabledPropertyName = "WifiEnabled";

		bool _wifiEnabled;

		public bool WifiEnabled
		{
			get
			{
				return _wifiEnabled;
			}
			private set
			{
				if (_wifiEnabled == value) return;
				_wifiEnabled = value;
				FirePropertyChangedEvent(WifiEnabledPropertyName);
			}
		}

		/// <summary>
		/// Name of ConnectedSSID Property.
		/// </summary>
		public const string ConnectedSSSIDPropertyName = "ConnectedSSID";

		string _connectedSSID;

		public string ConnectedSSID
		{
			get
			{
				return _connectedSSID;
			}
			private set
			{
				if (_connectedSSID == value) return;
				_connectedSSID = value;
				FirePropertyChangedEvent(ConnectedSSSIDPropertyName);
			}
		}

		/// <summary>
		/// Name of CorrectSsid Property.
		/// </summary>
		public const string CorrectSsidPropertyName = "CorrectSsid";

		bool _correctSsid;

		public bool CorrectSsid
		{
			get
			{
				return _correctSsid;
			}
			private set
			{
				if (_correctSsid == value) return;
				_correctSsid = value;
				FirePropertyChangedEvent(CorrectSsidPropertyName);
				ContollerSsidConnectionStatus.Fire(this, new GenericEventArgs<bool>(_correctSsid));

			}
		}

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<GenericEventArgs<bool>> ContollerSsidConnectionStatus;

		public WifiInfo(Context ctx, string expectedSsid)
        {
            _expectedSsid = expectedSsid;
            context = ctx;
            _wifi = (WifiManager)context.GetSystemService(Context.WifiService);

			// Due time 0 runs the first poll at once, then every 1000 ms; the field keeps the
			// Timer referenced so it is not collected while this object lives.
			_timer = new Timer(e =>
			{
                UpdateWifiInfo();

			}, null, 0, 1000);
		}

		public void UpdateWifiInfo()
		{
			WifiEnabled = _wifi.IsWifiEnabled;

			ConnectedSSID = _wifi.ConnectionInfo.SSID;
			// Contains rather than equality lets an SSID reported with extra characters, such as
			// the double quotes Android puts around readable names, still match.
			CorrectSsid = ConnectedSSID != null && ConnectedSSID.Contains(_expectedSsid);
		}

		protected void FirePropertyChangedEvent(string property)
		{
			PropertyChanged.Fire(this, new PropertyChangedEventArgs(property));
		}



	}


}
