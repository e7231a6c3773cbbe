/*
 * Keeps a device connection open by polling in the background: each poll asks the connection
 * manager to connect only when the device is not opened. Disposing stops the poller.
 */
using DrataNix;
using System;

namespace GradingAssistDemo.Communication
{
    public class ConnectionEngine : IDisposable
    {
        private readonly IDeviceConnectionManager _deviceConnectionManager;
        private readonly IBackgroundPoll _poller;

        public ConnectionEngine(IDeviceConnectionManager deviceConnectionManager, IBackgroundPoll poller)
        {
            _deviceConnectionManager = deviceConnectionManager;
            _poller = poller;
            // The poll method is assigned before polling starts so the first poll already has it.
            _poller.PollMethod = TryToConnect;
            _poller.StartPolling();
        }

        internal bool TryToConnect()
        {
            if (!_deviceConnectionManager.Device.IsOpened)
            {
                _deviceConnectionManager.ConnectToDevice();
            }
            return true;
        }

        public void Dispose()
        {
            _poller.StopPolling();
        }
    }
}
