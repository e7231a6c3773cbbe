/*
 * Tracks one device connection and the Wi-Fi state, and combines them into a single
 * ConnectionStatus for data binding. Each received packet marks data reception active and resets a
 * watchdog. When the watchdog trips, reception is marked inactive. Changes to IsConnected or
 * IsDataRxActive, and the SSID status event, each recompute the status. Every property change is
 * raised through the forms device's FireOnUiThread. ConnectToDevice opens the device if needed,
 * starts its receiver, locks the bus and sends a device-info request.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace DrataNix
{
    public interface IDeviceConnectionManager : INotifyPropertyChanged
    {
        IDeviceConnection Device { get; }

        void ConnectToDevice();
        bool AllowConnection { get; set; }
        bool IsConnected { get; }
        bool IsDataRxActive{get;}
        IWifiInfo WifiInfo {get;}
        ConnectionStatus ConnectionStatus { get;}
    }

    public enum ConnectionStatus {IncorrectSsid, DataRxInactive, ControllerConnectionActive}


    
    public class DeviceConnectionManager : IDeviceConnectionManager
    {
        private IWatchDog       _watchdog;
        private IFormsDevice    _formsDevice;
        private IWifiInfo       _wifiInfo;

        // member variable
        private bool            _allowConnection;
        private bool            _isConnented;
        private bool            _isDataRxActive;
        private ConnectionStatus _connectionStatus;        

        public IDeviceConnection  Device        { get; private set; }

        public IWifiInfo WifiInfo
        {
            get
            {
                return  _wifiInfo;
            }
        }

        public DeviceConnectionManager(IDeviceConnection device, IWifiInfo wifiInfo, IFormsDevice formsDevice)
        {
            Device          = device;
            _wifiInfo        = wifiInfo;
            _allowConnection = true;
            _formsDevice     = formsDevice;

            // This subscription makes an SSID change recompute the status even when connection and
            // reception are unchanged.
            _wifiInfo.ContollerSsidConnectionStatus += OnContollerSsidConnectionStatus;
            Device.PacketReceived += OnPacketReceived;

            // The watchdog trips after more than 1000 ms without a packet, but its timer only
            // checks once a second, so reception can be reported inactive up to about two seconds
            // after the last packet.
            _watchdog = new WatchDog(formsDevice, 1000);
            _watchdog.WatchdogTripped += (sender, e) => {this.IsDataRxActive = false;};
            _watchdog.Start();
        }

        /// <summary>
        /// The first packet after a silence flips IsDataRxActive to true and recomputes the status.
        /// Later packets only move the watchdog deadline. Reset also re-arms a watchdog that has
        /// already tripped.
        /// </summary>
        private void OnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs args)
        {
            this.IsDataRxActive = true;
            _watchdog.Reset();
        }

        private void OnContollerSsidConnectionStatus(object sender, GenericEventArgs<bool> e)
        {
            this.UpdateConnectionStatus();
        }

        /// <summary>
        /// Does nothing while AllowConnection is false. IsOpened is read again after Open, so only
        /// a device that ended up open gets the bus lock and the device-info request. Otherwise
        /// IsConnected goes false.
        /// </summary>
        public void ConnectToDevice()
        {
            if (!AllowConnection)
                return;
            
            if (!Device.IsOpened)
            {
                Device.Open();
                Device.StartReceiver();
            }

            if (Device.IsOpened)
            {
                Device.LockBus();
                // With TcpDeviceConnection, a DeviceInfoResponse coming back from the device's own
                // address is copied into its ControllerInformation.
                Device.Send(GetDeviceInfoRequestPacket());
                this.IsConnected = true;
            }
            else
            {
                this.IsConnected = false;
            }

            
        }

        public bool AllowConnection
        {
            get
            {
                return _allowConnection;
            }
            set
            {
                // Setting this to false closes the device and clears IsConnected. Setting it to
                // true only permits the next ConnectToDevice and does not reconnect by itself.
                _allowConnection = value;

                if (!_allowConnection)
                {
                    Device.Close();
                    this.IsConnected = false;
                }
            }
        }

        public bool IsConnected
        {
            get { return _isConnented; }
            private set
            {
                // The equality guard stops repeated assignments from raising events or recomputing
                // the status.
                if (_isConnented == value)
                {
                    return;
                }

                _isConnented = value;
                FirePropertyChangedEvent("IsConnected");
                this.UpdateConnectionStatus();
            }
        }

        public bool IsDataRxActive
        {
            get
            { 
                return _isDataRxActive;
            }

            private set
            {
                if (_isDataRxActive == value)
                {
                    return;
                }

                _isDataRxActive = value;
                FirePropertyChangedEvent("IsDataRxActive");
                this.UpdateConnectionStatus();
            }
        }

        /// <summary>
        /// Precedence: a wrong SSID wins. Next, a missing connection or inactive reception gives
        /// DataRxInactive. Only all three conditions true gives ControllerConnectionActive.
        /// Example: CorrectSsid true, IsConnected true and IsDataRxActive false selects
        /// DataRxInactive. The three branches cover every combination, so a status is always
        /// assigned.
        /// </summary>
        private void UpdateConnectionStatus()
        {
            if (this.WifiInfo.CorrectSsid == false)
            {
                this.ConnectionStatus = ConnectionStatus.IncorrectSsid;
            }
            else if ((this.WifiInfo.CorrectSsid == true && this.IsConnected == false) ||
                     (this.IsDataRxActive == false))
            {
                this.ConnectionStatus = ConnectionStatus.DataRxInactive;
            }
            else  if (this.WifiInfo.CorrectSsid == true && this.IsConnected == true && this.IsDataRxActive == true)
            {
                this.ConnectionStatus = ConnectionStatus.ControllerConnectionActive;
            }
        }

        /// <summary>
        /// Starts as IncorrectSsid, the enum's zero value, until the first recompute. The setter
        /// raises PropertyChanged only on an actual change.
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }

            private set
            {
                if (_connectionStatus == value)
                {
                    return;
                }

                _connectionStatus = value;
                FirePropertyChangedEvent("ConnectionStatus");
            }
        }

        protected void FirePropertyChangedEvent(string property)
        {
            // PropertyChanged is passed even when it has no subscribers, so dispatching and null
            // handling are left to the forms device.
            _formsDevice.FireOnUiThread(PropertyChanged, this, new PropertyChangedEventArgs(property));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Builds a DeviceInfoRequest with a one-byte zero payload and updates its length. It then
        /// appends a CRC-32, seeded with 0xFFFFFFFF, over the complete portion built so far. The
        /// CRC routine reads the backing array from index 0, so the segment must start at offset 0;
        /// that is checked before computing.
        /// </summary>
        public static Packet GetDeviceInfoRequestPacket()
        {
            Packet packet = new Packet(PacketType.DeviceInfoRequest);
            packet.InitializeHeader();
            packet.Append((byte)0x00);
            packet.UpdateLength();
            ArraySegment<Byte> data = packet.GetCompletePortion();
            if (data.Offset != 0)
            {
                throw new Exception("Buffer not aligned properly");
            }
            Byte[] buffer = data.Array;
            uint crc = 0xFFFFFFFF;
            crc = Crc32.calculate_crc32(crc, ref buffer, 0, data.Count);
            packet.Append(crc);

            return packet;
        }
    }
}
