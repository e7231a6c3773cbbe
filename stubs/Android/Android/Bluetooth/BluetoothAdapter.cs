// Stand-in for the Android platform: Android.Bluetooth.BluetoothAdapter of Mono.Android.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;

namespace Android.Bluetooth
{
    /// <summary>
    /// The device's Bluetooth radio. Its bonded devices are those of the host setting
    /// CALTANO_BT_DEVICES ("name|address|port;..."), read each time they are asked for; discovery
    /// finds just those devices.
    /// </summary>
    public sealed class BluetoothAdapter
    {
        /// <summary>
        /// Activity action: ask the user to turn Bluetooth on; the stand-in turns it on and
        /// answers Ok.
        /// </summary>
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        private static readonly BluetoothAdapter _DefaultAdapter = new BluetoothAdapter();

        private volatile bool _Enabled = true;
        private volatile bool _Discovering;

        private BluetoothAdapter()
        {
        }

        /// <summary>
        /// The one adapter of the device; never null in the stand-in.
        /// </summary>
        public static BluetoothAdapter DefaultAdapter => _DefaultAdapter;

        /// <summary>
        /// True while the radio is on; it starts on.
        /// </summary>
        public bool IsEnabled => _Enabled;

        /// <summary>
        /// True while a discovery runs.
        /// </summary>
        public bool IsDiscovering => _Discovering;

        /// <summary>
        /// The devices of the host setting, in its order; empty while the radio is off, as on
        /// Android. An entry that lacks a name, an address or a valid port is left out.
        /// </summary>
        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                List<BluetoothDevice> devices = new List<BluetoothDevice>();
                if (!_Enabled)
                {
                    return devices;
                }
                foreach (string entry in HostSettings.BluetoothDevices.Split(';'))
                {
                    string[] fields = entry.Split('|');
                    int port;
                    if (fields.Length == 3
                        && fields[0].Trim().Length > 0
                        && fields[1].Trim().Length > 0
                        && int.TryParse(fields[2].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port)
                        && port > 0 && port <= 65535)
                    {
                        devices.Add(new BluetoothDevice(fields[0].Trim(), fields[1].Trim(), port));
                    }
                }
                return devices;
            }
        }

        /// <summary>
        /// The device with the address: the bonded device of the host setting with it, or
        /// otherwise a device that nothing answers for.
        /// </summary>
        public BluetoothDevice GetRemoteDevice(string address)
        {
            foreach (BluetoothDevice device in BondedDevices)
            {
                if (string.Equals(device.Address, address, System.StringComparison.OrdinalIgnoreCase))
                {
                    return device;
                }
            }
            return new BluetoothDevice(address, address, 0);
        }

        /// <summary>
        /// Turns the radio on; returns true.
        /// </summary>
        public bool Enable()
        {
            _Enabled = true;
            return true;
        }

        /// <summary>
        /// Turns the radio off, ending any discovery; returns true.
        /// </summary>
        public bool Disable()
        {
            _Discovering = false;
            _Enabled = false;
            return true;
        }

        /// <summary>
        /// Starts a discovery in the background that sends one BluetoothDevice.ActionFound
        /// broadcast for each bonded device to the registered receivers. Returns false while the
        /// radio is off.
        /// </summary>
        public bool StartDiscovery()
        {
            if (!_Enabled)
            {
                return false;
            }
            _Discovering = true;
            Task.Run(() =>
            {
                foreach (BluetoothDevice device in BondedDevices)
                {
                    if (!_Discovering)
                    {
                        break;
                    }
                    Intent intent = new Intent(BluetoothDevice.ActionFound);
                    intent.PutExtra(BluetoothDevice.ExtraDevice, device);
                    Context.DeliverBroadcast(intent);
                }
                _Discovering = false;
            });
            return true;
        }

        /// <summary>
        /// Stops a running discovery; no more devices are reported. Returns false while the radio
        /// is off.
        /// </summary>
        public bool CancelDiscovery()
        {
            if (!_Enabled)
            {
                return false;
            }
            _Discovering = false;
            return true;
        }
    }
}
