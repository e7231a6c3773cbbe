/*
 * Finds nearby Bluetooth Classic devices through the Android adapter and publishes the bonded ones
 * as AvailableDevices. DiscoverBluetoothDevices starts adapter discovery. The nested
 * BluetoothReceiver, registered in OnStart for found and ACL connect/disconnect broadcasts,
 * collects each newly found device and raises AvailableDevicesUpdated with its whole list. The
 * enumerator then rebuilds AvailableDevices from that list under a lock, applies the name-prefix
 * filter from the last filtered discovery, and calls TriggerAvailableDevicesUpdated. OnStop or
 * Dispose unregisters the receiver, and CreateDeviceConnection hands the same adapter and poll
 * factory to each new BTClassicDeviceConnection.
 */
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Common.Logging;
using Common.Tools;
using Common.Tools.Background;
using System.Collections.Generic;
using System;

namespace RenviRio.Communication.BluetoothClassic.Android
{
    public class BTClassicDeviceEnumerator : BTClassicDeviceEnumeratorBase, IDisposable
    {
        private readonly Activity _activity;

        private BluetoothReceiver _receiver;
        private readonly BluetoothManager _bluetoothManager;
        private readonly IntentFilter _filterFound;
        private readonly IntentFilter _filterACLCConnected;
        private readonly IntentFilter _filterACLDisconnected;
        /// <summary>
        /// Name prefix set by DiscoverBluetoothDevices(string). It stays in force for later updates
        /// until replaced, and null or empty means no name filtering.
        /// </summary>
        private string _filter;

        public BluetoothAdapter BluetoothAdapter { get; }
        public override bool IsBluetoothSuported { get; }

        /// <summary>
        /// Serializes rebuilds of AvailableDevices as receiver updates arrive.
        /// </summary>
        private readonly object _lockAvailable = new object();

        /// <summary>
        /// The intent filters and the receiver are created only when a default adapter exists;
        /// otherwise they stay null and IsBluetoothSuported is false.
        /// </summary>
        public BTClassicDeviceEnumerator(ILogProvider logProvider, IBackgroundPollFactory backgroundPollFactory, Activity activity)
            : base(logProvider, backgroundPollFactory, 5000, 4000)
        {

            _activity = activity;
            _bluetoothManager = (BluetoothManager)_activity.GetSystemService(Context.BluetoothService);

            BluetoothAdapter = BluetoothAdapter.DefaultAdapter;

            if (BluetoothAdapter.DefaultAdapter == null)
            {
                IsBluetoothSuported = false;
            }
            else
            {
                IsBluetoothSuported = true;
                // Register for broadcasts when a device is discovered.
                _filterFound = new IntentFilter(BluetoothDevice.ActionFound);
                _filterACLCConnected = new IntentFilter(BluetoothDevice.ActionAclConnected);
                _filterACLDisconnected = new IntentFilter(BluetoothDevice.ActionAclDisconnected);

                _receiver = new BluetoothReceiver(_logger);
                _receiver.AvailableDevicesUpdated += Receiver_AvailableDevicesUpdated;
            }
        }

        public void OnStart()
        {
            if (CheckBluetoothSupport())
            {
                // One receiver instance is registered under three filters, so a single
                // UnregisterReceiver later removes all three registrations.
                _activity.RegisterReceiver(_receiver, _filterFound);
                _activity.RegisterReceiver(_receiver, _filterACLCConnected);
                _activity.RegisterReceiver(_receiver, _filterACLDisconnected);
            }
        }

        private void Receiver_AvailableDevicesUpdated(object sender, IList<BluetoothDevice> bluetoothDevices)
        {
            lock (_lockAvailable)
            {
                // Cleared and refilled from the receiver's complete list on every update rather
                // than appended to.
                AvailableDevices.Clear();
                if (string.IsNullOrEmpty(_filter))
                {
                    // Only bonded devices are kept, even though discovery also reports unbonded
                    // ones.
                    AvailableDevices.AddRange(bluetoothDevices.Select(bd => new BTClassicDeviceInfo()
                    {
                        Name = bd.Name,
                        Id = bd.Address,
                        IsBound = (bd.BondState == Bond.Bonded)
                    }).Where(x => x.IsBound)
                    );
                }
                else
                {
                    // With filter "AB", bonded devices named "AB12" stay, while "xAB" and devices
                    // with no name are dropped; this StartsWith is case-sensitive.
                    AvailableDevices.AddRange(bluetoothDevices.Select(bd => new BTClassicDeviceInfo()
                    {
                        Name = bd.Name,
                        Id = bd.Address,
                        IsBound = (bd.BondState == Bond.Bonded)
                    }).Where(x => x.IsBound && x.Name != null && x.Name.StartsWith(_filter))
                );
                }
                // The base notification is raised while the lock is still held.
                TriggerAvailableDevicesUpdated();
            }
        }

        public override void DiscoverBluetoothDevices()
        {
            if (CheckBluetoothSupport())
            {
                if (BluetoothAdapter != null)
                {
                    BluetoothAdapter.StartDiscovery();
                }
            }
        }

        public override void DiscoverBluetoothDevices(string filter)
        {
            if (CheckBluetoothSupport())
            {
                DiscoverBluetoothDevices();
                // The filter is stored after discovery starts, and devices already in the
                // receiver's list are filtered by it only when the next update arrives.
                _filter = filter;
            }
        }

        public void OnStop()
        {
            try
            {
                // Unregistering a receiver that isn't registered throws IllegalArgumentException,
                // which is logged here. Dispose does the same, so calling both is tolerated.
                _activity.UnregisterReceiver(_receiver);
            }
            catch (Java.Lang.IllegalArgumentException iaEx) { _logger.Error($" OnStop Error : {iaEx.Message}"); }
        }

        public override void CancelDiscovery()
        {
            // Cancels only while a discovery is running.
            if (BluetoothAdapter.IsDiscovering)
            {
                BluetoothAdapter.CancelDiscovery();
            }
        }

        /// <summary>
        /// Factory to create stream object for receiving and transmission
        /// </summary>
        /// <returns></returns>
        public override IBTClassicComm CreateDeviceConnection()
        {
            // Each call returns a new, unopened connection that uses the default poll period.
            return new BTClassicDeviceConnection(BluetoothAdapter, BackgroundPollFactory, _logger);
        }

        public void Dispose()
        {
            try
            {
                _activity.UnregisterReceiver(_receiver);
            }
            catch (Java.Lang.IllegalArgumentException iaEx) { _logger.Error($" Dispose Error : {iaEx.Message}"); }
        }

        public override bool EnableDevice()
        {
            bool enable = false;
            if (CheckBluetoothSupport())
            {
                // Returns the adapter's own result. When CheckBluetoothSupport fails, the adapter
                // is not called and false is returned.
                enable = BluetoothAdapter.Enable();
            }
            return enable;
        }

        public override bool DisableDevice()
        {
            bool disable = false;
            if (CheckBluetoothSupport())
            {
                disable = BluetoothAdapter.Disable();
            }
            return disable;
        }

        /// <summary>
        /// Broadcast receiver Class to receive the updates of the 
        /// found devices.
        /// </summary>
        [BroadcastReceiver(Enabled = true, Exported = false)]
        public class BluetoothReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Available device object
            /// </summary>
            public List<BluetoothDevice> BluetoothDevices { get; set; } = new List<BluetoothDevice>();

            private ILog _logger;

            public BluetoothReceiver() { }
            
            public BluetoothReceiver(ILog log)
            {
                _logger = log;
            }

            /// <summary>
            /// Event to be raised when it available devices changes
            /// </summary>
            public event EventHandler<IList<BluetoothDevice>> AvailableDevicesUpdated;

            public override void OnReceive(Context context, Intent intent)
            {
                var action = intent.Action;
                try
                {
                    // The device extra is read for every action, both for the found case and for
                    // the log line of the ACL broadcasts.
                    BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    if (BluetoothDevice.ActionFound.Equals(action))
                    {
                        try
                        {
                            // A device already listed with the same name and address is ignored,
                            // so repeated found broadcasts don't raise the event again.
                            if(BluetoothDevices.Where(x => x.Name == device.Name && x.Address == device.Address).Count() <=0)
                            {
                                BluetoothDevices.Add(device);
                                // Listeners get the live list itself, not a copy, so it can grow
                                // after they receive it.
                                AvailableDevicesUpdated?.Invoke(this, BluetoothDevices);
                            }
                        }
                        catch (ArgumentNullException nuEx) { _logger.Error($" On Receiver Error : {nuEx.Message} {device.Name} {device.Address}"); }
                    }
                    else
                    {
                        // ACL connect and disconnect broadcasts only produce a debug log line and
                        // don't change the list.
                        _logger.Debug($" Intent Action : {action} {device.Name} {device.Address}");
                    }
                }
                catch (Exception ex) { _logger.Error($@" On Receiver Error : {ex.Message}"); }
            }
        }
    }
}
