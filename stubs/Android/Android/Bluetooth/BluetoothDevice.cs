// Stand-in for the Android platform: Android.Bluetooth.BluetoothDevice of Mono.Android.
using Java.Util;

namespace Android.Bluetooth
{
    /// <summary>
    /// A remote device bonded to the adapter. Each one comes from the host setting
    /// CALTANO_BT_DEVICES, with the TCP port on 127.0.0.1 that stands in for its serial port.
    /// </summary>
    public sealed class BluetoothDevice : Java.Lang.Object
    {
        /// <summary>
        /// Broadcast action: discovery found a device (extra ExtraDevice).
        /// </summary>
        public const string ActionFound = "android.bluetooth.device.action.FOUND";

        /// <summary>
        /// Broadcast action: a low-level connection to a device was made.
        /// </summary>
        public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";

        /// <summary>
        /// Broadcast action: a low-level connection to a device was closed.
        /// </summary>
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";

        /// <summary>
        /// Broadcast action: a low-level disconnect from a device was requested.
        /// </summary>
        public const string ActionAclDisconnectRequested = "android.bluetooth.device.action.ACL_DISCONNECT_REQUESTED";

        /// <summary>
        /// Name of the intent extra that holds the BluetoothDevice.
        /// </summary>
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        private readonly int _Port;

        internal BluetoothDevice(string name, string address, int port)
        {
            Name = name;
            Address = address;
            _Port = port;
        }

        /// <summary>
        /// The device's display name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The device's hardware address, such as "00:11:22:33:44:55".
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Always Bonded: the stand-in knows only the bonded devices.
        /// </summary>
        public Bond BondState => Bond.Bonded;

        /// <summary>
        /// The device's service ids: the Serial Port Profile's, which every stand-in device
        /// offers.
        /// </summary>
        public Android.OS.ParcelUuid[] GetUuids()
        {
            return new[] { new Android.OS.ParcelUuid(UUID.FromString("00001101-0000-1000-8000-00805f9b34fb")) };
        }

        /// <summary>
        /// The address, as Android prints a device.
        /// </summary>
        public override string ToString()
        {
            return Address;
        }

        /// <summary>
        /// Creates an unconnected RFCOMM socket to the device; whatever the service id, it
        /// connects to the device's port on 127.0.0.1.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid)
        {
            return new BluetoothSocket(this, _Port);
        }
    }
}
