using System;
using System.Collections.Generic;
using Common.Logging;
using Common.Tools;
using Common.Tools.Background;

namespace RenviRio.Communication.BluetoothClassic
{
    /// <summary>
    /// Discovers Bluetooth Classic devices and keeps the list of those available.
    /// </summary>
    public abstract class BTClassicDeviceEnumeratorBase
    {
        protected readonly ILog _logger;

        /// <summary>
        /// Raised after AvailableDevices changes.
        /// </summary>
        public event EventHandler AvailableDevicesUpdated;

        public List<BTClassicDeviceInfo> AvailableDevices { get; } = new List<BTClassicDeviceInfo>();

        protected IBackgroundPollFactory BackgroundPollFactory { get; }

        public abstract bool IsBluetoothSuported { get; }

        /// <summary>
        /// The periods are those of the platform's discovery and of its connections' link checks.
        /// </summary>
        protected BTClassicDeviceEnumeratorBase(ILogProvider logProvider, IBackgroundPollFactory backgroundPollFactory, int discoveryPeriodMilliseconds, int deviceInfoPeriodMilliseconds)
        {
            _logger = logProvider.GetLogger<BTClassicDeviceEnumeratorBase>();
            BackgroundPollFactory = backgroundPollFactory;
        }

        protected void TriggerAvailableDevicesUpdated()
        {
            AvailableDevicesUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Logs and returns false when the platform has no Bluetooth.
        /// </summary>
        protected bool CheckBluetoothSupport()
        {
            if (!IsBluetoothSuported)
            {
                _logger.Warn("Bluetooth is not supported on this device");
            }
            return IsBluetoothSuported;
        }

        public abstract void DiscoverBluetoothDevices();

        /// <summary>
        /// Discovers the devices whose name starts with filter.
        /// </summary>
        public abstract void DiscoverBluetoothDevices(string filter);

        public abstract void CancelDiscovery();

        public abstract IBTClassicComm CreateDeviceConnection();

        public abstract bool EnableDevice();

        public abstract bool DisableDevice();
    }
}
