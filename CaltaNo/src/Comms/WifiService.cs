using Android.Content;
using Android.OS;
using Android.Util;
using SelleTia;
using CaltaNo.Models;
using GradingAssistDemo.Common;
using GradingAssistDemo.Communication;
using GradingAssistDemo.Droid;
using GradingAssistDemo.Mappers;
using GradingAssistDemo.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Globalization;

namespace CaltaNo.Comms
{
    /// <summary>
    /// Handles communications between the device and controllers over a wifi network.  Provides events to  communicate standard details about the devices state.  
    /// Creates a CaltaNo GPS data block with updated information.  Provides common functions for communicating to the controllers to
    /// tell them to move.  
    /// </summary>
    /// <seealso cref="CalmeRo.Comm.IControllerCommService" />
    /// <seealso cref="System.IDisposable" />
    public class WifiService : CalmeRo.Comm.IControllerCommService, IDisposable
    {
        /// <summary>
        /// CaltaNo Name of the  main wifi network
        /// </summary>
        private string _WifiSsid = "CaltaNo";
        /// <summary>
        /// IP address of the main contorller on the network
        /// </summary>
        private string _Ip = "192.168.5.1";
        /// <summary>
        /// The port to send commands to
        /// </summary>
        private int _Port = 2000;
        /// <summary>
        /// Wifi checker for single communications
        /// </summary>
        private DrataNix.IDeviceConnectionManager _deviceConnectionManager;
        /// <summary>
        /// The message is the connected SSID, or "None" when there is none.
        /// </summary>
        public event EventHandler<(CalmeRo.Comm.DeviceState DeviceState, string Message)> OnDeviceStateChanged;
        /// <summary>
        /// Parsing and sending engines and parameters for the controller data
        /// </summary>
        private ParsingEngine _parsingEngine;
        /// <summary>
        /// The sending engine
        /// </summary>
        private SendingEngine _sendingEngine;
        /// <summary>
        /// The connection engine
        /// </summary>
        private ConnectionEngine _connectionEngine;
        /// <summary>
        /// The parameter containers
        /// </summary>
        private IList<IParameterContainer> _parameterContainers;
        /// <summary>
        /// The device connection
        /// </summary>
        private DrataNix.IDeviceConnection _deviceConnection;

        /// <summary>
        ///  Value from the controller about his position
        /// </summary>
        private IGnssPositionInfoParameters _PositionInfo;
        /// <summary>
        /// Values for the main implements to be updated on the CaltaNo screens.
        /// </summary>
        private IGradingImplementControlParameters _ImplementControl;

        /// <summary>
        /// The CRS
        /// </summary>
        private IControlResponseSensitivityParameters _Crs;
        /// <summary>
        /// The setpoint
        /// </summary>
        private ISetPointControlParameters _SetPoint;
        /// <summary>
        /// The controller feedback
        /// </summary>
        private IControllerFeedbackParameters _ControllerFeedback;
        /// <summary>
        /// The COG sog information
        /// </summary>
        private ICogSogInfoParameters _CogSogInfo;
        /// <summary>
        /// The automatic presets table
        /// </summary>
        private IAutoPresetsTableParameters _AutoPresetsTable;
        /// <summary>
        /// The gps data
        /// </summary>
        private GPSData _GpsData;
        /// <summary>
        /// Preference settings
        /// </summary>
        private ISharedPreferences _SharedPrefs;

        /// <summary>
        /// Shared with the sending engine and used by every update handler below to report
        /// exceptions.
        /// </summary>
        private IAnalyticsLogger _Logger;

        /// <summary>
        /// Occurs when [on GNSS updated].
        /// This fires each time a new position is updated.  
        /// </summary>
        public event EventHandler<GPSData> OnGnssUpdated;
        /// <summary>
        /// Occurs when [on automatic presets table upated].
        /// </summary>
        public event EventHandler<(string presetUUID, string message)> OnAutoPresetsTableUpated;
        /// <summary>
        /// Occurs when [on firmware version update].
        /// </summary>
        public event EventHandler<(string version, string json)> OnFirmwareVersionUpdate;
        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get
            {
                // Throws NullReferenceException after Dispose, because Dispose clears
                // _deviceConnection.
                return _deviceConnection.IsOpened;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WifiService"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="handler">The handler.</param>
        /// <param name="logger">Logging service </param>
        public WifiService(Context context, Handler handler,IAnalyticsLogger logger)
        {
            // One GPSData instance is mutated on every update and passed to each OnGnssUpdated
            // subscriber. Copy any value that must survive the next update.
            _GpsData = new GPSData(false);
            _Logger = logger;
            _SharedPrefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(context);
            // The controller IP is read once. A changed preference needs a new WifiService
            // instance.
            _Ip = _SharedPrefs.GetString("pref_ControllerIp", _Ip);

            //build items that are needed for the creation of the _deviceConnectionManager
            var socket = new SocketWrapper(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Bound to the fixed SSID field, which no preference overrides.
            var wifiInfo = new WifiInfo(context, _WifiSsid);
            var formsDevice = new DeviceWrapper(context);

            //build the substrate for communicating with the device
            _deviceConnection = new DrataNix.TcpDeviceConnection(socket, new DrataNix.BackgroundWorkerPoll(100), _Ip, _Port);
            //build the lists used to manage the communication
            _parameterContainers = ParameterContainers.GetParameterContainers(formsDevice).ToList();
            //build the class used to manage the actual communications control
            _deviceConnectionManager = new DrataNix.DeviceConnectionManager(_deviceConnection, wifiInfo, formsDevice);

            // Polling intervals are 3000 ms for connection checks, 500 ms for sending and 100 ms
            // for the socket poll.
            _connectionEngine = new ConnectionEngine(_deviceConnectionManager,
            new DrataNix.BackgroundWorkerPoll(3000));

            // Parser and sender use the same connection and the same container list as the lookups
            // below, so these fields point at the live containers.
            _parsingEngine = new ParsingEngine(_deviceConnection, _parameterContainers);
            _sendingEngine = new SendingEngine(_deviceConnection, _parameterContainers, new DrataNix.BackgroundWorkerPoll(500), _Logger);



            //locate the applications used with the packets
            _PositionInfo = (IGnssPositionInfoParameters)_parameterContainers
                .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.PositionInfo);

            // FirstOrDefault gives null when no container has the type. The handler subscriptions
            // below then throw for PositionInfo, CogSogInfo and AutoPresetsTable, and a container
            // of the wrong type fails the cast.
            _ImplementControl = (IGradingImplementControlParameters)_parameterContainers
               .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.GradingImplementControl);
            _Crs = (IControlResponseSensitivityParameters)_parameterContainers
               .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.ControlResponseSensitivity);

            _SetPoint = (ISetPointControlParameters)_parameterContainers
                .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.SetPointControl);

            _ControllerFeedback = (IControllerFeedbackParameters)_parameterContainers
                .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.ControllerFeedback);

            _CogSogInfo = (ICogSogInfoParameters)_parameterContainers
               .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.CogSogInfo);


            _AutoPresetsTable = (IAutoPresetsTableParameters)_parameterContainers
                .FirstOrDefault(p => p.ApplicationParameterType == ApplicationParameterType.AutoPresetsTable);


            //setup events 
            //1.  pipe along the connection state
            _deviceConnectionManager.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                // Only IsConnected changes are forwarded, and a null SSID is reported as "None".
                if (e.PropertyName == "IsConnected")
                    OnDeviceStateChanged?.Invoke(sender, (_deviceConnectionManager.IsConnected ? CalmeRo.Comm.DeviceState.Connected : CalmeRo.Comm.DeviceState.Disconnected, _deviceConnectionManager.WifiInfo.ConnectedSSID??"None"));
            };

            //2.  Here we handle new GPS data.
            ((IParameterUpdated)_PositionInfo).ParametersUpdated += (object sender, EventArgs e) =>
            {
                try
                {
                    // Invariant culture keeps "." as the decimal separator whatever the device
                    // locale, e.g. "12.5" rather than "12,5".
                    _GpsData.Altitude = _PositionInfo.Elevation.ToString(CultureInfo.InvariantCulture);
                    _GpsData.Latitude = _PositionInfo.Latitude.ToString(CultureInfo.InvariantCulture);
                    _GpsData.Longitude = _PositionInfo.Longitude.ToString(CultureInfo.InvariantCulture);
                    _GpsData.FixDateTime = _PositionInfo.PositionDateTime;
                    //Method can be expanded to SBAS/float/etc later while supporting galileo/glonass  
                    _GpsData.GPSFix = _PositionInfo.Method == GnssMethod.StandAlone ||
                                      _PositionInfo.Method == GnssMethod.DGNSS ||
                                      _PositionInfo.Method == GnssMethod.PPS ||
                                      _PositionInfo.Method == GnssMethod.RTKFloat ||
                                      _PositionInfo.Method == GnssMethod.RTKFixed ||
                                      _PositionInfo.Method == GnssMethod.SBAS
                                      ? "true" : "false";
                    // GPSFix above is "true" only for the six listed methods. FixQuality carries
                    // the method's raw numeric value.
                    _GpsData.FixQuality = ((int)_PositionInfo.Method).ToString();
                    _GpsData.HDOP = _PositionInfo.Hdop.ToString(CultureInfo.InvariantCulture);
                    _GpsData.Satellites = _PositionInfo.NumberOfSVs.ToString();

                    //This helps the silo.cs determine if this point is a new point.
                    _GpsData.ReadFlag = false;
                    System.Diagnostics.Debug.Print("Updating Position Data");

                    // Raised only after every field and ReadFlag are set, so handlers never see a
                    // half-updated position.
                    OnGnssUpdated?.Invoke(sender, _GpsData);
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so OnGnssUpdated is not raised for
                    // this update.
                    Log.Error(MainActivity2.TAG, "PoistionInfo Updated Failed:" + ex.Message);
                    _Logger.LogException(ex,new Dictionary<string, string>() {{"Where","Setting up PositionInfo" } });
                }
            };

            //3.  Here we handle the speed and course
            ((IParameterUpdated)_CogSogInfo).ParametersUpdated += (object sender, EventArgs e) =>
            {
                try
                {
                    // This handler raises no event. Speed and course reach subscribers with the
                    // next position update through the shared _GpsData.
                    var speed = Conversion.SpeedMpsToMph(_CogSogInfo.SOG);
                    _GpsData.Speed = speed.ToString(CultureInfo.InvariantCulture);

                    // Below 0.25 the previous course is kept, since course over ground is
                    // unreliable near standstill.
                    if (speed > .25)
                    {
                        _GpsData.Course = GeoUtils.RadToDeg(_CogSogInfo.COG).ToString(CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(MainActivity2.TAG, "CogSogInfo Updated Failed:" + ex.Message);
                    _Logger.LogException(ex, new Dictionary<string, string>() { { "Where", "Setting up Course/Speed" } });
                    //can do nothing here
                }
            };
            //4.  Here we handle one of the most important bits of data - pass along the Max/Min values to be used for the 'percentage to use for our calculations.  They can always 
            // be adjusted by the customer, but these are the 'known' safe max/min values.
            ((IParameterUpdated)_AutoPresetsTable).ParametersUpdated += (object sender, EventArgs e) =>
            {
                try
                {
                    // The first item is Min1DC and the second Max1DC, whatever the tuple element
                    // names say.
                    OnAutoPresetsTableUpated?.Invoke(sender, (_AutoPresetsTable.Min1DC.ToString(), _AutoPresetsTable.Max1DC.ToString()));
                }
                catch (Exception ex)
                {
                    Log.Error(MainActivity2.TAG, "AutoPresetsTable Updated Failed:" + ex.Message);
                    _Logger.LogException(ex, new Dictionary<string, string>() { { "Where", "Setting up AutoPresetTable" } });
                    //can do nothing here
                }
            };
        }
        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="paras">The paras.</param>
        /// <returns>Task.</returns>
        public async Task SendCommand(CalmeRo.Comm.ControllerCommand cmd, params object[] paras)
        {
            // Runs on the thread pool. A bad parameter (missing index, wrong boxed type,
            // unparsable name) faults the returned task.
            await Task.Run(() =>
            {
                switch (cmd)
                {
                    case CalmeRo.Comm.ControllerCommand.SetAbsolute:
                                               
                        // paras[0] must be a GraderControlAction name or number, matched
                        // case-sensitively. The set point changes only when a second parameter is
                        // given.
                        _ImplementControl.ControlAction = (GraderControlAction)Enum.Parse(typeof(GraderControlAction), paras[0].ToString());
                        if (paras.Length > 1) _SetPoint.SetPoint = Convert.ToDouble(paras[1]);

                        break;
                    case CalmeRo.Comm.ControllerCommand.StopMachine:
                        _ImplementControl.ControlAction = (GraderControlAction)Enum.Parse(typeof(GraderControlAction), paras[0].ToString());
                        break;
                    case CalmeRo.Comm.ControllerCommand.LowerSensitivity:
                        // The unbox needs a boxed byte exactly, and a boxed int throws. A byte is
                        // never below 0, so only the upper clamp applies, e.g. 12 becomes 9.
                        byte lowerSensitivity = (byte)paras[0];

                        _Crs.LowerGraderCrs = (byte)(lowerSensitivity < 0 ? 0 : lowerSensitivity > 9 ? 9 : lowerSensitivity);

                        break;
                    case CalmeRo.Comm.ControllerCommand.RaiseSensitivity:
                        byte raiseSensitivity = (byte)paras[0];

                        _Crs.RaiseGraderCrs = (byte)(raiseSensitivity < 0 ? 0 : raiseSensitivity > 9 ? 9 : raiseSensitivity);

                        break;
                    case CalmeRo.Comm.ControllerCommand.ChangeMinMax:
                        // Both values must be boxed ushort. Both are assigned before SetMinMax.
                        _AutoPresetsTable.Min1DC = (ushort)paras[0];
                        _AutoPresetsTable.Max1DC = (ushort)paras[1];
                        _AutoPresetsTable.SetMinMax();
                        break;
                    default:
                        // Unknown commands are logged and ignored, and the task still completes
                        // normally.
                        Log.Error(MainActivity2.TAG, "Unrecognized Command:" + cmd.ToString());
                        break;
                }

            });

        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        /// <returns>Always <c>true</c>.</returns>
        public bool Connect()
        {
            // Does nothing and reports true. Connecting is left to the connection engine built in
            // the constructor.
            return true;
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            // The engine is not recreated and Connect does nothing, so this instance cannot
            // reconnect after Disconnect.
            _connectionEngine.Dispose();
            _deviceConnection.Close();

            // Raised with a null sender and an empty message, unlike the manager-driven
            // notification.
            OnDeviceStateChanged?.Invoke(null, (CalmeRo.Comm.DeviceState.Disconnected, ""));
        }
        /// <summary>
        /// Finalizes an instance of the <see cref="WifiService"/> class.
        /// </summary>
        ~WifiService()
        {
            // GC.SuppressFinalize is never called, so Dispose can run twice. The null-conditional
            // calls make the repeat harmless.
            Dispose();
        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Afterwards SendCommand and IsConnected throw on the cleared fields. Event
            // subscriptions stay attached.
            _connectionEngine?.Dispose();
            _sendingEngine?.Dispose();
            _CogSogInfo = null;
            _ControllerFeedback = null;
            _ImplementControl = null;
            _sendingEngine = null;
            _parsingEngine = null;
            _connectionEngine = null;
            _deviceConnection = null;
        }
    }
}
