/*
 * Runs a GPS simulator from a dialog and presents it to the rest of the app as a controller
 * communication service. The user either enters or imports comma-separated waypoints or edits NMEA
 * text, and Start builds a new simulator of the matching kind, hooks its GPS callback to
 * OnGnssUpdated, and raises OnDeviceStateChanged as Connected. The simulator is held in a static
 * field, so a running simulation and its waypoints outlive the dialog and are shown again when it
 * reopens. Both text boxes are written to the app cache on every change and read back on open, so
 * user input carries over between sessions.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Widget;
using CaltaNo.General;
using Android.Views;
using AndroidX.Core.Content;
using SelleTia;
using SelleTia.Simulator;
using CalmeRo.Comm;
using Java.Lang;
using System;
using System.IO;
using System.Threading.Tasks;
using static CalmeRo.Utility.FunctionExtensions;
using System.Globalization;

namespace CaltaNo
{


    public class SimulatorFragment : DialogFragment, IControllerCommService
    {

        /// <summary>
        /// Request code that OnActivityResult matches to recognise the file picker's reply.
        /// </summary>
        private const int REQUEST_OPEN_FILE = 7;

        private INotifyUser _Notifier;
        private EditText txtLat, txtLng, txtElev, txtSpeed;
        private Button btnAddWaypoint;
        private Button btnClearWaypoints;
        private Button btnImportWaypoints;
        private TextView txtWaypoints;
        private EditText txtGpsInterval;
        private Button btnStart;
        private Button btnStop;
        private ToggleButton btnToggleWaypoint, btnToggleNmea;
        private ViewSwitcher vewSim;
        private EditText txtNmea;

        /// <summary>
        /// Static, so every instance of the dialog shares it; btnStart_Click replaces it with a new
        /// simulator on each start, and IsConnected, Disconnect and UpdateUI act on whichever
        /// instance it holds at the time.
        /// </summary>
        private static SelleTia.Simulator.Simulator _Simulator = new Gis4AgSimulator();
        /// <summary>
        /// Cache file names, combined with the activity's cache directory, that keep the waypoint
        /// and NMEA text between sessions.
        /// </summary>
        private static string UserSimWpFile = "UserSimWp";
        private static string UserSimNmeaFile = "UserSimNmea";
        public SelleTia.Simulator.Simulator Simulator => _Simulator;

        /// <summary>
        /// Raised with Connected on start and Disconnected on stop, carrying the simulator's type
        /// name as the message.
        /// </summary>
        public event EventHandler<(DeviceState DeviceState, string Message)> OnDeviceStateChanged;
        public event EventHandler<GPSData> OnGnssUpdated;
        public event EventHandler<(string presetUUID, string message)> OnAutoPresetsTableUpated;
        public event EventHandler<(string version, string json)> OnFirmwareVersionUpdate;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.fragment_gis4ag_simulator, container, false);

            this.txtLat = view.FindViewById<EditText>(Resource.Id.txtSimLat);
            this.txtLng = view.FindViewById<EditText>(Resource.Id.txtSimLng);
            this.txtElev = view.FindViewById<EditText>(Resource.Id.txtSimElev);
            this.txtSpeed = view.FindViewById<EditText>(Resource.Id.txtSimSpeed);
            this.txtWaypoints = view.FindViewById<TextView>(Resource.Id.txtWaypoints);
            this.txtWaypoints.MovementMethod = new Android.Text.Method.ScrollingMovementMethod();
            this.txtGpsInterval = view.FindViewById<EditText>(Resource.Id.txtInterval);
            this.btnAddWaypoint = view.FindViewById<Button>(Resource.Id.btnAddSimWaypoint);
            this.btnAddWaypoint.Click += btnAddWaypoint_Click;
            this.btnClearWaypoints = view.FindViewById<Button>(Resource.Id.btnClearWaypoints);
            this.btnClearWaypoints.Click += btnClearWaypoints_Click;
            this.btnImportWaypoints = view.FindViewById<Button>(Resource.Id.btnImportWaypoints);
            this.btnImportWaypoints.Click += btnImportWaypoints_Click;
            this.btnStart = view.FindViewById<Button>(Resource.Id.btnStartSim);
            this.btnStart.Click += btnStart_Click;
            this.btnStop = view.FindViewById<Button>(Resource.Id.btnStopSim);
            this.btnStop.Click += btnStop_Click;
            this.vewSim = view.FindViewById<ViewSwitcher>(Resource.Id.vewSim);
            this.btnToggleWaypoint = view.FindViewById<ToggleButton>(Resource.Id.btnWaypoint);
            this.btnToggleNmea = view.FindViewById<ToggleButton>(Resource.Id.btnNmea);
            this.txtNmea = view.FindViewById<EditText>(Resource.Id.txtNmea);
            // The two toggles behave as a radio pair: a click forces its own button on and the
            // other off, and shows page 0 (waypoints) or page 1 (NMEA).
            this.btnToggleWaypoint.Click += delegate
            {
                this.btnToggleWaypoint.Checked = true;
                this.btnToggleNmea.Checked = !this.btnToggleWaypoint.Checked;
                this.vewSim.DisplayedChild = 0;
            };
            this.btnToggleNmea.Click += delegate
            {
                this.btnToggleNmea.Checked = true;
                this.btnToggleWaypoint.Checked = !this.btnToggleNmea.Checked;
                this.vewSim.DisplayedChild = 1;
            };
            // The host activity supplies the toast notifications used by every validation message
            // below.
            _Notifier = Activity as INotifyUser;
            // populate waypoints textview
            if (_Simulator.Waypoints.Count > 0)
            {
                // Waypoints already held by the simulator, as after a run started before the
                // dialog was reopened, take precedence over the cached text; altitude is converted
                // to the default distance units before formatting.
                foreach (var item in _Simulator.Waypoints)
                {
                    AppendWaypointToText(item.Position.Latitude.ToString(CultureInfo.InvariantCulture), item.Position.Longitude.ToString(CultureInfo.InvariantCulture), item.Position.Altitude.ConvertTo(Distance.DefaultUnits).ToString(CultureInfo.InvariantCulture), item.Speed.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                // Otherwise the last text saved by the TextChanged handler is restored, or an
                // empty string if no cache file exists yet.
                this.txtWaypoints.Text = this.GetUserSimData(UserSimWpFile);
            }
            // Interval is held in milliseconds, so a stored 5000 is shown as 5 seconds.
            this.txtGpsInterval.Text = (_Simulator.Interval / 1000).ToString();
            // The bundled NMEA resource is the default and is replaced only when the cached user
            // NMEA file has content.
            this.txtNmea.Text = GetDefaultSimData(false); 
            string userData=this.GetUserSimData(UserSimNmeaFile);
            if (userData.Length > 0)
            {
                this.txtNmea.Text = userData;
            }
            // Handlers are attached after the initial text is set, so filling the boxes here does
            // not rewrite the cache; from now on every edit, import, append or clear rewrites the
            // whole file.
            this.txtNmea.TextChanged += (sender, e) => { this.SaveUserSimData(this.txtNmea.Text, UserSimNmeaFile); };
            this.txtWaypoints.TextChanged += (sender, e) => { this.SaveUserSimData(this.txtWaypoints.Text, UserSimWpFile); };
            // Sets button states, the visible page and the title from whatever simulator the
            // static field holds.
            UpdateUI();
            return view;
        }

        private void btnImportWaypoints_Click(object sender, EventArgs e)
        {
            // Asks the picker for files whose MIME type matches the csv extension; the chosen file
            // arrives in OnActivityResult.
            OpenFilePickerActivity(new[] { Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension("csv") });
        }


        /// <summary>
        /// Closing the dialog reports a negative click to the host activity, which must implement
        /// IDialogListener or the cast throws.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((IDialogListener)Activity).onDialogNegativeClick(this);
        }



        public override void OnResume()
        {
            base.OnResume();
            var window = Dialog.Window;
            var metrics = Resources.DisplayMetrics;
            var width = metrics.WidthPixels;
            var height = metrics.HeightPixels;
            // Sizes the dialog to nearly fill the screen, 80 pixels narrower and 50 shorter: on a
            // 1080 by 2340 display the window is 1000 by 2290.
            window.SetLayout(width - 80, height - 50);
            window.SetGravity(GravityFlags.Center);
        }

        public override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);
            switch (requestCode)
            {
                case REQUEST_OPEN_FILE:
                    // With no intent returned, the user is told and the waypoint text is left
                    // unchanged.
                    if (intent == null)
                    {
                        _Notifier.MakeToast("No file selected", ToastLength.Short, NotificationType.Information);                        return;
                    }
                    var uri = intent.Data;
                    string simContents = uri.ReadAllText(this.Context);
                    // The file replaces the waypoint text rather than appending to it, and is only
                    // parsed when Start is pressed, so a malformed file is reported then.
                    this.txtWaypoints.Text = simContents;
                    break;

            }
        }

        private void btnClearWaypoints_Click(object sender, EventArgs e)
        {
            _Simulator.Reset();
            // Clearing the text also overwrites the cached waypoint file with an empty string
            // through the TextChanged handler.
            this.txtWaypoints.Text = "";
            UpdateUI();
        }

        private void btnAddWaypoint_Click(object sender, EventArgs e)
        {
            //validate
            if (this.txtLat.Text != "" && this.txtLng.Text != "" && this.txtElev.Text != "" && this.txtSpeed.Text != "")
            {
                // Only checks that all four boxes are filled; numeric validity is checked when
                // Start parses each line.
                AppendWaypointToText(this.txtLat.Text, this.txtLng.Text, this.txtElev.Text, this.txtSpeed.Text);
            }
            else
            {
                _Notifier.MakeToast("Waypoint needs Latitude,Longitude,Elevation and Speed must be provided", ToastLength.Long, NotificationType.Warning);
            }
        }

        /// <summary>
        /// Builds and starts a simulator for whichever page is selected; fractional seconds are
        /// accepted, so 0.5 runs at 500 ms.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // The interval is read in seconds below; an empty or non-numeric box does not start.
            if (!double.TryParse(this.txtGpsInterval.Text, out double interval) || interval <= 0)
            {
                _Notifier.MakeToast("GPS interval (seconds) must be specify and greater then 0.", ToastLength.Long, NotificationType.Error);
                return;
            }
            if (this.btnToggleWaypoint.Checked)
            {
                // A new simulator is built on every start, so only the current text counts; if
                // parsing then fails, _Simulator stays this partly filled, unstarted instance.
                _Simulator = new Gis4AgSimulator();
                // Each line must be lat,lng,elev,speed, numbers with a decimal point; a line with a
                // missing field or a non-number does not start.
                string[] lines = this.txtWaypoints.Text.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // add waypoints
                foreach (var line in lines)
                {
                    // A line such as 45.5,-73.6,120,5 splits into four fields; TryParse fills
                    // values[0] to values[3] in turn, All stops at the first failure, and fields
                    // past the fourth are ignored.
                    string[] strData = line.Split(',');
                    double[] values = new double[4];
                    // Splitting on \n only leaves a \r at the end of Windows-style lines; it lands
                    // in the speed field, and NumberStyles.Float accepts it as trailing white
                    // space.
                    if (strData.Length < 4 || !Enumerable.Range(0, 4).All(i => double.TryParse(strData[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])))
                    {
                        _Notifier.MakeToast("Waypoint needs Latitude,Longitude,Elevation and Speed must be provided", ToastLength.Long, NotificationType.Warning);
                        return;
                    }
                    // Latitude, longitude and elevation form the position and the fourth value is
                    // the speed.
                    _Simulator.AddWaypoint(new Coordinates(values[0], values[1], values[2]), values[3]);
                }
                // Checked after parsing, so a text with a single valid line parses cleanly but
                // still does not start.
                if (_Simulator.Waypoints.Count < 2)
                {
                    _Notifier.MakeToast("Atleast two waypoint must be added", ToastLength.Long, NotificationType.Warning);
                    return;
                }
                // Output is given the interval in seconds, whereas Interval is set in milliseconds
                // below.
                _Simulator.Output(interval);
            }
            else
            {
                _Simulator = new NmeaSimulator();
                // The NMEA branch does no validation of its own; the message count is only logged,
                // so a count of zero still starts.
                int msgCount = _Simulator.Parse(this.txtNmea.Text);
                System.Console.WriteLine("Number of GNSS messages:" + msgCount.ToString());
            }
            // Subscribed once the simulator is built and before Start; onGpsData forwards each fix
            // through OnGnssUpdated.
            _Simulator.onGpsData += onGpsData;
            // convert seconds to milliseconds
            _Simulator.Interval = interval * 1000; 
            _Simulator.Start();
            // send event
            OnDeviceStateChanged?.Invoke(sender, (DeviceState.Connected, _Simulator.GetType().Name));
            UpdateUI();
        }
        private void btnStop_Click(object sender, EventArgs e)
        {
            // Stops through the same Disconnect used by the service interface, so Disconnected is
            // raised here too.
            Disconnect();
            UpdateUI();
        }
        private void onGpsData(object sender, GpsDataEventArgs e)
        {
            // Unwraps the simulator's event args and re-raises only the GPSData, keeping the
            // simulator as sender.
            OnGnssUpdated?.Invoke(sender, e.GpsData);
            System.Console.WriteLine($"GPS Altitude at Simulator:{e.GpsData.Altitude},{e.GpsData.Position.Altitude}");
        }
        private void AppendWaypointToText(string lat, string lng, string elev, string speed)
        {
            // Builds one line in the lat,lng,elev,speed layout that btnStart_Click parses, and
            // appends it with the AppendScroll extension.
            Java.Lang.String text = new Java.Lang.String($"{lat},{lng},{elev},{speed}");
            this.txtWaypoints.AppendScroll(text);
        }

        /// <summary>
        /// Requires at least two waypoints in the current simulator in waypoint mode and a
        /// whole-number interval of at least 1, toasting each failure; unlike btnStart_Click, an
        /// interval of 0.5 fails here.
        /// </summary>
        private bool Validate()
        {

            bool valid = true;
            if (this.btnToggleWaypoint.Checked)
            {
                if (_Simulator.Waypoints.Count < 2)
                {
                    _Notifier.MakeToast("Atleast two waypoint must be added", ToastLength.Long, NotificationType.Error);
                    valid = false;
                }
            }//validate interval
            int intervalSec = -1;
            if (!int.TryParse(this.txtGpsInterval.Text, out intervalSec) || intervalSec < 1)
            {
                _Notifier.MakeToast("GPS interval (seconds) must be specify and greater then 0.", ToastLength.Long, NotificationType.Error);
                valid = false;
            }

            return valid;
        }

        private void UpdateUI()
        {
            // Start and Stop are kept opposite, so only one can be pressed at a time.
            if (_Simulator.IsRunning)
            {
                this.btnStart.Enabled = false;
                this.btnStop.Enabled = !this.btnStart.Enabled;
            }
            else
            {
                this.btnStart.Enabled = true;
                this.btnStop.Enabled = !this.btnStart.Enabled;
            }
            // The visible page follows the simulator's type rather than the toggles, so reopening
            // during an NMEA run shows the NMEA page.
            if (_Simulator is Gis4AgSimulator)
            {
                this.vewSim.DisplayedChild = 0;
            }
            else
            {
                this.vewSim.DisplayedChild = 1;
            }
            this.Dialog.SetTitle("Simulator - " + (_Simulator.IsRunning ? "Running" : "Stopped"));
        }

        /// <summary>
        /// Reports connected exactly while the current simulator runs.
        /// </summary>
        public bool IsConnected => _Simulator.IsRunning;

        /// <summary>
        /// There is nothing to open, since the simulator is started from the dialog, so this only
        /// reports success.
        /// </summary>
        public bool Connect()
        {
            return true;
        }
        /// <summary>
        /// Commands are accepted and ignored; the returned task is already complete.
        /// </summary>
        public async Task SendCommand(ControllerCommand cmd, params object[] paras)
        {
            await Task.CompletedTask;
        }
        public void Disconnect()
        {
            // Raises Disconnected whether or not the simulator was running.
            _Simulator.Stop();
            OnDeviceStateChanged?.Invoke(this, (DeviceState.Disconnected, _Simulator.GetType().Name));
        }

        private void SaveUserSimData(string data,string fileName)
        {
            string file = System.IO.Path.Combine(Activity.CacheDir.AbsolutePath, fileName);
            // new StreamWriter(path) overwrites any existing content, so each call replaces the
            // whole cache file.
            StreamWriter stream = new StreamWriter(file);
            stream.Write(data);
            stream.Flush();
            stream.Close();
        }
        private string GetUserSimData(string fileName)
        {
            // A missing cache file yields an empty string rather than an error, which OnCreateView
            // relies on to fall back to defaults.
            string file = System.IO.Path.Combine(Activity.CacheDir.AbsolutePath, fileName);
            return this.GetFileContents(file);
        }
        private string GetDefaultSimData(bool useWaypoints)
        {
            string data = string.Empty;
            // useWaypoints picks the bundled waypoint resource instead of the NMEA one.
            StreamReader reader = new StreamReader(base.Resources.OpenRawResource(useWaypoints ? Resource.Raw.SimWaypoints : Resource.Raw.SimNmea));
            data =  reader.ReadToEnd();
            reader.Close();
            return data;
        }

        private string GetFileContents(string filePath)
        {
            string text = string.Empty;
            if (File.Exists(filePath))
            {
                text = File.ReadAllText(filePath);
            }
            return text;
        }


        void OpenFilePickerActivity(string[] mimeTypes)
        {
            Intent intent = new Intent(Intent.ActionOpenDocument);
            intent.AddCategory(Intent.CategoryOpenable);
            // The broad type lets the ExtraMimeTypes list decide which files the picker offers.
            intent.SetType("*/*");
            intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
            StartActivityForResult(intent, REQUEST_OPEN_FILE);

        }



        /// <summary>
        /// Public parameterless constructor, which Android uses when it recreates the fragment.
        /// </summary>
        public SimulatorFragment()
        {
        }
    }

}
