/*
 * Manages one RFCOMM socket to a bonded Bluetooth device chosen by name, with byte-array send and
 * single-byte receive. OpenAsync finds the device among the adapter's bonded devices, connects,
 * raises ConnectionStatusChanged and starts a background poll, and Open is a blocking wrapper
 * around it. While polling, CheckConnection compares the socket's state with Connected and raises
 * the event only on a change. Close stops the poll and reports false. Send and Receive work
 * directly on the current socket's streams and report failure through return values rather than
 * exceptions.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Bluetooth;
using Common.Tools.Background;
using DrataNix;
using Common.Logging;
using System.Linq;

namespace RenviRio.Communication.BluetoothClassic.Android
{
    public class BTClassicDeviceConnection : IBTClassicComm
    {
        private BluetoothSocket _socket;
        private BluetoothAdapter _adapter;
        private readonly ILog _logger;
        /// <summary>
        /// Created once per connection object, started after each connect that doesn't throw, and
        /// stopped by Close.
        /// </summary>
        private IBackgroundPoll _poller;

        private Stream _stream;

        public event EventHandler<bool> ConnectionStatusChanged;

        public bool Connected { get; private set; }
        /// <summary>
        /// Matched by exact, case-sensitive equality against bonded device names in OpenAsync, so
        /// it must be set before opening.
        /// </summary>
        public string PairedDevice { get; set; }
        /// <summary>
        /// Not used to pick the device; in this class it only appears in Open's error log.
        /// </summary>
        public string PairedAddress { get; set; }
        public bool DisconnectRequested { get; set; }

        public BTClassicDeviceConnection(BluetoothAdapter bluetoothAdapter, IBackgroundPollFactory backgroundPollFactory, ILog logger, int deviceInfoPeriodMilliseconds = 4000)
        {
            _adapter = bluetoothAdapter;
            _logger = logger;
            _poller = backgroundPollFactory.GetNewBackgroundPoll(deviceInfoPeriodMilliseconds);
            // The period passed to the factory is the constructor's deviceInfoPeriodMilliseconds,
            // 4000 by default.
            _poller.PollMethod = CheckConnection;
        }

        private bool CheckConnection()
        {
            // Raises the event only on a transition: if Connected is true and the socket now
            // reports false, Connected becomes false and listeners get false once, and later ticks
            // in the same state do nothing.
            if (Connected != _socket?.IsConnected)
            {
                Connected = _socket.IsConnected;
                _logger.Info(string.Format("Device {0} Status : {1}", PairedDevice, Connected));
                ConnectionStatusChanged?.Invoke(this, Connected);
            }

            return true;
        }

        public void Close()
        {
            // Connected is set to false and the event raised no matter what state came before, so
            // listeners get false even when already disconnected.
            _socket?.Close();

            _poller?.StopPolling();

            Connected = false;

            ConnectionStatusChanged?.Invoke(this, Connected);
        }

        public async Task<bool> OpenAsync()
        {
            try
            {
                // These checks throw a plain Exception, which the filter below doesn't catch, so
                // an unusable adapter, unset name or unknown device escapes OpenAsync. Open turns
                // that into false through AggregateException.
                if (_adapter == null)
                    throw new Exception("No Bluetooth adapter found.");
                if (!_adapter.IsEnabled)
                    throw new Exception("Bluetooth adapter is not enabled.");
                if(PairedDevice == null)
                    throw new Exception("Paire Device from the available devices.");

                // Only already-bonded devices are searched, and the first name match wins if
                // several devices share a name.
                var device = _adapter.BondedDevices.Where(bd => bd.Name == PairedDevice).FirstOrDefault();

                if (device == null)
                    throw new Exception("Named device not found.");

                // Any previous socket is closed before being replaced, so reopening doesn't leave
                // the old link open.
                _socket?.Close();
                // The fixed service UUID selects the RFCOMM service to connect to on the remote
                // device.
                _socket = device.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));
                await _socket.ConnectAsync();
                Connected = _socket.IsConnected;

                // inform the status change
                ConnectionStatusChanged?.Invoke(this, Connected);

                // Polling starts only after ConnectAsync returns without throwing.
                _poller.StartPolling();
            }
            catch (Exception ex) when (ex is IOException
                                       || ex is Java.IO.IOException
                                       || ex is ArgumentNullException
                                       || ex is Java.Net.SocketException
                                       || ex is SocketException
                                       || ex is NullReferenceException)
            {
                // IO, socket, argument-null and null-reference failures during connect are logged
                // at trace level, the socket just made is closed and false is returned, while
                // Connected and the poller are left as they were.
                _logger.Trace("Connect failure", ex);
                _socket?.Close();
                return false;
            }

            return true;
        }

        public bool Open(object args)
        {
            try
            {
                // Blocking on Result of a thread-pool task keeps the wait off the caller's
                // synchronization context, and any exception escaping OpenAsync arrives wrapped in
                // AggregateException.
                var task = Task.Run(() => OpenAsync());
                return task.Result;
            }
            catch (Exception ex) when (ex is AggregateException
                                       || ex is Java.IO.IOException)
            { _logger.Error($"Exception on open : {ex.Message} {PairedDevice} {PairedAddress}"); }

            return false;
        }

        /// <summary>
        /// Returns size when the write call succeeds and 0 otherwise; the listed stream and
        /// argument exceptions are logged, not rethrown.
        /// </summary>
        public uint Send(byte[] buffer, uint size)
        {
            // With no socket or stream nothing is written and 0 is returned, as when a write fails.
            if (_socket?.OutputStream != null)
            {
                try
                {
                    _socket.OutputStream.Write(buffer, 0, (int)size);
                    return size;
                }
                catch (Exception ex) when (ex is ArgumentException
                                           || ex is ArgumentNullException
                                           || ex is ArgumentOutOfRangeException
                                           || ex is IOException
                                           || ex is Java.IO.IOException
                                           || ex is NotSupportedException
                                           || ex is ObjectDisposedException)
                { _logger.Error($"Exception on send : {ex.Message}"); return 0; }
            }
            return 0;
        }

        public short Receive()
        {
            // The result stays -1 when there is no socket, the stream can't be read, a caught
            // exception occurs or ReadByte reaches end of stream. Otherwise it is a byte value
            // from 0 to 255, which the cast to short keeps unchanged.
            int data = -1;
            try
            {
                if (_socket != null)
                {
                    // The socket's input stream is fetched afresh on every call and left open, as
                    // closing it closes the socket.
                    _stream = _socket.InputStream;
                    if (_stream != null && _stream.CanRead)
                    {
                        data = _stream.ReadByte();
                    }
                    if (data < 0)
                    {
                        // Only logged; the negative value is still returned to the caller.
                        _logger.Info($"{data} wrong bytes ");
                    }
                }
            }
            catch (Exception ex) when (ex is NotSupportedException
                                       || ex is ObjectDisposedException
                                       || ex is IOException
                                       || ex is Java.IO.IOException)
            { _logger.Error($"Exception on receive : {ex.Message}"); }

            return (short)data;
        }
    }
}
