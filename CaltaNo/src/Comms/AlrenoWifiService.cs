/*
 * Connects to a controller over a TCP socket and exchanges ASCII messages with it, reporting
 * results through events. Connect opens the socket and, on success, starts ReadStream as a
 * background loop. That loop rebuilds messages framed by "$" and "#" from the incoming chunks and
 * passes each one to AlrenoMessageHandler, which produces GNSS fixes and firmware version reports.
 * SendCommand writes encoded commands on the same stream, so Connect must succeed first.
 * Disconnect closes the stream and the client, which ends the read loop, and that loop then raises
 * a Disconnected state change.
 */
using SelleTia;

using Android.Content;
using Android.Content.PM;
using Android.Net.Wifi;

using DaAlrenoWifiCommLib.V1;
using CalmeRo.Comm;

using System;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;

namespace CaltaNo.Comms
{
    public class AlrenoWifiService : IControllerCommService, IDisposable
    {
        /// <summary>
        /// This value is used only when the shared preference read in the constructor holds no
        /// address.
        /// </summary>
        private readonly string Ip = "192.168.4.1";
        private static readonly int Port = 2000;

        private IAnalyticsLogger _Logger;
        private TcpClient _TcpClient;
        private NetworkStream _Stream;
        private WifiManager _Wifi;
        private Context _Context;

        public AlrenoWifiService(Context context, IAnalyticsLogger logger)
        {
            _Logger = logger;
            _Context = context;
            _TcpClient = new TcpClient();
            _Wifi = (WifiManager)context.GetSystemService(Context.WifiService);
            // A stored "pref_AlrenoControllerIp" value replaces the field's initial address, so
            // the address is fixed for the life of this instance.
            Ip = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(context).GetString("pref_AlrenoControllerIp", Ip);
        }

        public bool Connect()
        {
            try
            {
                // The connect attempt is given at most 5000 ms, and the outcome is judged only
                // from Connected afterwards. A timeout therefore takes the Disconnected branch
                // without an exception.
                _TcpClient.ConnectAsync(Ip, Port).Wait(5000);
                if (_TcpClient.Connected)
                {
                    _Stream = _TcpClient.GetStream();

                    // The state text is the SSID of the Wi-Fi network the phone is on, taken from
                    // WifiManager.
                    OnDeviceStateChanged?.Invoke(this, new(DeviceState.Connected, _Wifi.ConnectionInfo.SSID));
                    ReadStream();

                }
                else
                {
                    OnDeviceStateChanged?.Invoke(this, new(DeviceState.Disconnected, "-"));
                }
            }
            catch (Exception ex)
            {
                // A failed connect is only logged. The method still returns Connected, and in that
                // case no state event is raised.
                _Logger.LogException(ex, new Dictionary<string, string> { { "where", "connect" } });
            }
            return _TcpClient.Connected;
        }

        /// <summary>
        /// Runs on a thread-pool task and stops when Read returns 0, when the client is no longer
        /// connected, or when an exception is thrown. In each of those cases the finally block
        /// reports Disconnected.
        /// </summary>
        private void ReadStream()
        {
            Task.Run(() =>
            {
                var bytes = new byte[80];
                string data = string.Empty;
                int read = 0;
                // The value of part outlives each read, so a message that arrives split across
                // several reads is joined back together. For example, the chunks "$A", "B" and
                // "C#" are first stored, then appended, then completed as "$ABC#".
                var part = string.Empty;
                try
                {
                    while (_TcpClient.Connected)
                    {
                        read = 0; data = string.Empty;
                        read = _Stream.Read(bytes, 0, bytes.Length);
                        if (read == 0)
                            break;
                        // A single read may hold several lines, and the last of them may be
                        // incomplete. Empty pieces from a trailing newline fall into the
                        // middle-part branch and add nothing to part.
                        var messages = Encoding.ASCII.GetString(bytes, 0, read).Split(Environment.NewLine);
                        foreach (var message in messages)
                        {
                            var result = string.Empty;
                            if (message.StartsWith("$") && !message.EndsWith("#"))
                            {
                                //partial
                                part = message;
                                continue;
                            }
                            else if (!message.StartsWith("$") && message.EndsWith("#"))
                            {
                                //finalize partial
                                result = part + message;
                                part = string.Empty;
                            }
                            else if (message.StartsWith("$") && message.EndsWith("#"))
                            {
                                result = message;
                            }
                            else if (!message.StartsWith("$") && !message.EndsWith("#"))
                            {
                                //middle part message
                                //append to completeMessage
                                part += message;
                                continue;
                            }
                            // Every complete message is tried as a GNSS fix and also as a firmware
                            // version. An event fires only for the parse that yields a result.
                            var gpsData = AlrenoMessageHandler.ParseGnss(result);
                            if (gpsData != null)
                            {
                                OnGnssUpdated?.Invoke(this, gpsData);
                            }

                            var (controllerVersion, controllerType) = AlrenoMessageHandler.ParseFirmwareVersion(result);
                            if (controllerVersion != null && controllerType != null)
                            {
                                OnFirmwareVersionUpdate?.Invoke(this, new(controllerVersion, controllerType));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _Logger.LogException(ex, new Dictionary<string, string> { { "Where", "ReadStream" } });
                }
                finally
                {
                    // This handler runs on the reader task, so subscribers are called off the UI
                    // thread.
                    OnDeviceStateChanged?.Invoke(this, new(DeviceState.Disconnected, ""));
                }
            });
        }

        public event EventHandler<(DeviceState, string)> OnDeviceStateChanged;

        public event EventHandler<GPSData> OnGnssUpdated;

        public event EventHandler<(string, string)> OnAutoPresetsTableUpated;

        public event EventHandler<(string, string)> OnFirmwareVersionUpdate;
                
        public bool IsConnected => _TcpClient.Connected;

        public void Disconnect()
        {
            _Stream?.Close();
            _TcpClient?.Close();
            // A closed client cannot connect again, so the next Connect gets a new one.
            _TcpClient = new TcpClient();
        }

        public void Dispose()
        {
            _Stream = null;
            _TcpClient = null;
        }

        public async Task SendCommand(ControllerCommand cmd, params object[] paras)
        {
            try
            {
                var cmdMsg = AlrenoMessageHandler.GetCommandMessage(cmd, paras);
                // A command is written only when the client is connected, the stream is writable
                // and the built message is non-empty. Otherwise nothing is sent, but the message
                // is still printed and the delay still applies.
                if (_TcpClient.Connected && _Stream.CanWrite && cmdMsg != string.Empty)
                {
                    byte[] cmdBytes = Encoding.ASCII.GetBytes(cmdMsg);
                    await _Stream.WriteAsync(cmdBytes, 0, cmdBytes.Length);
                }
                System.Console.WriteLine(cmdMsg);
                // Awaiting callers therefore see at least 100 ms between consecutive commands.
                await Task.Delay(100);
            }
            catch (Exception ex)
            {
                _Logger.LogException(ex, new Dictionary<string, string> { { "Where", nameof(SendCommand) } });
            }
        }
    }
}
