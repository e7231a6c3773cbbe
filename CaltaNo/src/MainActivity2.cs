/*
 * Main launcher activity of a survey and grading app. It builds one of two layouts: on Large
 * devices a portrait screen with action-bar tabs, and on all other devices a landscape screen
 * whose mode fragments sit in a ViewSwitcher. It connects to a controller over Bluetooth, WiFi or
 * a simulator and feeds incoming GNSS data into one shared Nmea object. Bluetooth traffic reaches
 * the UI as messages handled by the nested MyHandler. The WiFi and simulator services raise events
 * that this class subscribes to and moves onto the UI thread. Settings and calibration results are
 * re-read by LoadPrefrences and pushed into every fragment in _Fragments, and runtime permissions
 * are asked for one at a time from a stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using AndroidX.Core.App;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Speech.Tts;
using Java.Lang;
using Java.Util;
using System.Runtime.CompilerServices;
using System.Text;

using SelleTia;
using CalmeRo;
using SelleTia.Interpolation;

using CaltaNo.Comms;
using CaltaNo.General;

namespace CaltaNo
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity2 : Activity, INmeaable, IBluetoothable, IWifiable, IMappable, ISlopeHandler, INotifyPropertyChanged, IDialogListener, INotifyUser, TextToSpeech.IOnInitListener
    {
        #region [ Constants and Variables ]
        private const bool Debug = true;
        /// <summary>
        /// Read from the application's resources when the class is first used. It serves as the log
        /// tag here and inside the nested MyHandler.
        /// </summary>
        internal static string TAG = Android.App.Application.Context.Resources.GetString(Resource.String.app_name);

        // Intent request codes
        private const int REQUEST_CONNECT_DEVICE = 1;
        /// <summary>
        /// Request codes go back to OnActivityResult (1 to 4) or OnRequestPermissionsResult (5 to
        /// 8) so each result can be routed to the branch that asked for it.
        /// </summary>
        private const int REQUEST_ENABLE_BT = 2;
        private const int REQUEST_SETTINGS = 3;
        private const int REQUEST_OPENFILEMANAGER = 4;
        private const int REQUEST_FINE_LOCATION = 5;
        private const int REQUEST_STORAGE = 6;
        private const int REQUEST_MEDIA = 7;
        /// <summary>
        /// Shared by the BluetoothScan and BluetoothConnect entries of the permission stack, so
        /// both results land in the same switch case.
        /// </summary>
        private const int REQUEST_BT = 8;
        /// <summary>
        /// One notification id for the whole app. Each Notify call replaces the shown notification
        /// and UnNotify removes it.
        /// </summary>
        private static readonly int NotId = 1;
        /// <summary>
        /// Channel id used by Notify. On API 26 and above the channel must already exist, which
        /// CreateNotificationChannel in OnCreate ensures before the first Notify.
        /// </summary>
        private static readonly string ChannelId = "DA_NOTFAM";

        // Name of the connected device
        protected string connectedDeviceName = null;

        // Local Bluetooth adapter
        private BluetoothAdapter _BluetoothAdapter = null;
        // Member object for the chat services
        private CaltaNo.Comms.BluetoothService _BtService = null;
        /// <summary>
        /// The active controller service: one of the two WiFi service types or the simulator
        /// fragment. Null means none, which the WiFi menu item uses to choose between connecting
        /// and disconnecting.
        /// </summary>
        private CalmeRo.Comm.IControllerCommService _WifiService = null;
        /// <summary>
        /// Single sink for position data. Bluetooth NMEA text is pushed into it, and WiFi or
        /// simulator GPSData objects are assigned to its Data.
        /// </summary>
        private Nmea _Nmea;
        /// <summary>
        /// Stays empty until the first firmware-version event, so the firmware manager sees an
        /// empty installed version before then.
        /// </summary>
        private string _firmwareVersion = string.Empty;
        private Android.Speech.Tts.TextToSpeech _Tts;

        /// <summary>
        /// These menu items are null until OnCreateOptionsMenu has run. The connection handlers
        /// that change their titles rely on the menu already being built.
        /// </summary>
        private IMenuItem mnuItemBtConnect;
        private IMenuItem mnuItemWifiConnect;
        private IMenuItem mnuItemSimulator;
        private IMenuItem mnuIItemFirmwareManager;

        private Notification.Builder _NotBuilder;
        private NotificationManager _NotManager;
        private const int _NotId = 1;
        /// <summary>
        /// Tab fragment shown last on Large devices. The next TabSelected handler hides it.
        /// </summary>
        private IPreference _SelectedFragment;
        private ISharedPreferences _SharedPrefs;

        private Reciever _Reciever;
        private IMap _Map;
        private SimulatorFragment _SimFrag;
        private DitchModeFragment _DitchFragment;
        private SurveyModeFragment _SurveyFragment;
        private GpsStatFragment _GpsStatFrag;
        private MapModeFragment _MapFragment;
        private ISlopeGraph _SlopeGraph;
        private CaltaNo.Fragments.FirmwareManagerFragment _firmwareFrag;
        private CaltaNo.Fragments.AutoHeightCalibrationFragment _autoCalibrationFragment;
        /// <summary>
        /// Every mode fragment that must reload preferences after settings or calibration change.
        /// AddTab fills it on Large devices; OnCreate fills it directly on the others.
        /// </summary>
        private List<IPreference> _Fragments = new List<IPreference>();

        private global::Android.Widget.LinearLayout _LinearLayoutMain;
        private global::Android.Widget.TextView txtStatus;
        /// <summary>
        /// Orientation picked in OnCreate: Portrait on Large devices, Landscape otherwise. It is
        /// re-applied on configuration changes and decides how ImplementSlope and OverrideSurvey
        /// switch modes.
        /// </summary>
        private ScreenOrientation _ScreenOrientation;
        private ViewSwitcher _ViewSwticher;
        private FrameLayout _LayGps;
        private FrameLayout _LayMap;
        private FrameLayout _LayModes;
        private LinearLayout _LaySlopeGraph;

        /// <summary>
        /// Set by ImplementSlope and passed to the height calibration dialog. It is null until a
        /// slope has been implemented.
        /// </summary>
        private IInterpolator<Distance> _interpolator;
        /// <summary>
        /// Permissions waiting to be requested. Being a stack, the entry pushed last is asked
        /// first.
        /// </summary>
        private Stack<PermissionTypeRequestId> _permissionStack = new Stack<PermissionTypeRequestId>();

        /// <summary>
        /// Only fills the permission stack. The requests start from OnCreate through
        /// RequestPermissionStack.
        /// </summary>
        public MainActivity2()
        {
            _permissionStack.Push(new PermissionTypeRequestId(Android.Manifest.Permission.BluetoothScan, REQUEST_BT, 31));
            _permissionStack.Push(new PermissionTypeRequestId(Android.Manifest.Permission.BluetoothConnect, REQUEST_BT, 31));
            _permissionStack.Push(new PermissionTypeRequestId(Android.Manifest.Permission.AccessMediaLocation, REQUEST_MEDIA, 30));
            _permissionStack.Push(new PermissionTypeRequestId(Android.Manifest.Permission.AccessFineLocation, REQUEST_FINE_LOCATION, 30));
            // Pushed last, so it is popped first. The pop order is WriteExternalStorage,
            // AccessFineLocation, AccessMediaLocation, BluetoothConnect, BluetoothScan. The
            // numbers in each entry are later checked by IsRequired against the running SDK level.
            _permissionStack.Push(new PermissionTypeRequestId(Android.Manifest.Permission.WriteExternalStorage, REQUEST_STORAGE, 1, 29));
        }

        /// <summary>
        /// Raised by MyHandler from Bluetooth state messages with a null sender.
        /// </summary>
        public event EventHandler OnBlueToothConnected;
        public event EventHandler OnBlueToothDisconnected;
        /// <summary>
        /// The WiFi events fire both from the WiFi event handler below and from MyHandler,
        /// depending on which service reports the state.
        /// </summary>
        public event EventHandler OnWifiConnected;
        public event EventHandler OnWifiDisconnected;
        #endregion

        #region [ Properties ]
        /// <summary>
        /// Exposes the current controller service, which may be a simulator fragment or null when
        /// nothing is connected.
        /// </summary>
        public CalmeRo.Comm.IControllerCommService Service
        {
            get
            {
                return _WifiService;
            }
        }
        /// <summary>
        /// Assigned the map fragment in OnCreate. Setting it raises PropertyChanged with the name
        /// "Map".
        /// </summary>
        public IMap Map
        {
            get
            {
                return this._Map;
            }
            set
            {
                this._Map = value;
                this.NotifyPropertyChanged("Map");
            }
        }
        public Nmea Nmea
        {
            get
            {
                return _Nmea;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region [ Interface Handler ]
        #region [ MapToggle Interface ]
        /// <summary>
        /// Only the height calibration dialog is handled. Its factor is saved as the GPS-to-blade
        /// height preference, and the app then reloads preferences everywhere so the new height
        /// takes effect at once.
        /// </summary>
        public void onDialogPositiveClick(DialogFragment dialog)
        {
            if (dialog is CaltaNo.Fragments.AutoHeightCalibrationFragment)
            {
                var prefEditor = _SharedPrefs.Edit();
                // The factor is converted to App.MinorUnit and written with one decimal, e.g.
                // 12.34 becomes "12.3". LoadPrefrences reads it back in the same unit.
                prefEditor.PutString("pref_GpsToBladeHeight", this._autoCalibrationFragment.CalibrationFactor.ConvertTo(App.MinorUnit).ToString("0.0"));
                prefEditor.Apply();

                // LoadPrefrences runs first so Nmea gets the new antenna height before the
                // fragments reload their own preferences.
                LoadPrefrences();
                this._Fragments.ForEach(f => f.LoadPreferences());
                App.Notifier.MakeToast("Calibration Factor Updated", ToastLength.Short);
            }
        }
        public void onDialogNegativeClick(DialogFragment dialog)
        {
            // negative
        }
        #endregion

        #region [ OnInitListener Interface ]
        /// <summary>
        /// Callback for the TextToSpeech created in OnCreate. The voice uses the device's default
        /// locale only when the engine started successfully.
        /// </summary>
        public void OnInit([GeneratedEnum] OperationResult status)
        {
            // Initialization of Text-To-Speech successful
            if (status == OperationResult.Success)
            {
                _Tts?.SetLanguage(Locale.Default);
            }
        }
        #endregion

        #region [ Notify and Toast Interface ]
        public void Speak(string textToSpeak)
        {
            // Flush drops any utterance still queued, so only the latest message is heard. Nothing
            // happens if the engine was never created.
            this._Tts?.Speak(textToSpeak, QueueMode.Flush, null);
        }
        public void Notify(string content, int iconId)
        {
            // Tapping the notification reopens this activity with the intent it was started with.
            // The Immutable flag keeps other apps from altering that pending intent.
            var pIntent = PendingIntent.GetActivity(this, 0, this.Intent,
                PendingIntentFlags.Immutable);

            var builder = new AndroidX.Core.App.NotificationCompat.Builder(this, ChannelId)
            .SetAutoCancel(false)
            .SetContentIntent(pIntent)              // start up this activity when the user clicks the intent.
            .SetContentTitle(this.Resources.GetString(Resource.String.app_name))      // Set the title
            .SetSmallIcon(iconId)
            .SetContentText(content);

            // Reusing NotId replaces any earlier notification instead of stacking new ones.
            AndroidX.Core.App.NotificationManagerCompat.From(this).Notify(NotId, builder.Build());
        }
        public void UnNotify()
        {
            AndroidX.Core.App.NotificationManagerCompat.From(this).Cancel(NotId);
        }
        /// <summary>
        /// Shows a custom toast layout whose text starts with a three-letter tag for the
        /// notification type, followed by the message. Each type gets its own background drawable.
        /// </summary>
        public void MakeToast(string content, ToastLength duration, NotificationType type = NotificationType.Information)
        {

            View view = ((LayoutInflater)this.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.CustomToast, (ViewGroup)this.FindViewById(Resource.Layout.CustomToast),true);
            TextView text = view.FindViewById<TextView>(Resource.Id.text);

            // For example, Warning with "Bluetooth not available" shows "wrn:Bluetooth not
            // available". Every type other than Error and Warning gets "inf:".
            text.Text = type == NotificationType.Error ? "err:" : type == NotificationType.Warning ? "wrn:" : "inf:";
            text.Text += content;
            if (type == NotificationType.Information)
            {
                text.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.toast_frame_fail));
            }
            else if (type == NotificationType.Warning)
            {
                text.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.toast_frame_success));
            }
            else if (type == NotificationType.Error)
            {
                text.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.toast_frame_simulator));
            }

            // The inflated custom view replaces the default toast view, so the toast must be built
            // with new rather than Toast.MakeText.
            Toast t = new Toast(this) { Duration = duration, View = view };
            t.Show();
        }
        #endregion

        #region [ Bluetooth and Nmea Interface ]
        /// <summary>
        /// Null until SetupBluetooth creates the service after the user asks to connect with
        /// Bluetooth enabled.
        /// </summary>
        internal Comms.BluetoothService BTService
        {
            get { return _BtService; }
        }
        #endregion
        #endregion

        #region [Activity Override ]
        /// <summary>
        /// Startup order matters. App.Init runs before the Nmea is built from App.GnssDelayTimeout.
        /// The status views, preferences, GPS fragment and Nmea must all exist before
        /// LoadPrefrences uses them. The notification channel is created before the delayed Notify.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Both managed and Java-side unhandled exceptions go to HandleGlobalException, which
            // shows a toast and logs the exception.
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

            this.RequestWindowFeature(WindowFeatures.ActionBar);
            this.ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            // Must precede everything that reads App settings, such as GnssDelayTimeout,
            // DeviceType and the units.
            App.Init(this);

            _Nmea = new Nmea(true, App.GnssDelayTimeout);

            // Set up the window layout
            SetContentView(Resource.Layout.main_test);
            _LinearLayoutMain = FindViewById<LinearLayout>(Resource.Id.linearLayoutMain);
            txtStatus = FindViewById<TextView>(Resource.Id.txtStatus);

            // Get local Bluetooth adapter
            _BluetoothAdapter = BluetoothAdapter.DefaultAdapter;

            // If the adapter is null, then Bluetooth is not supported
            if (this._BluetoothAdapter == null)
            {
                // A missing adapter only produces a warning. SetupBluetooth checks it again and
                // refuses to create a Bluetooth service.
                this.MakeToast("Bluetooth not available", ToastLength.Short, NotificationType.Warning);
            }

            // Keeps the display on while this layout is visible, since the app is used during
            // field work.
            this._LinearLayoutMain.KeepScreenOn = true;

            // create notification channel for devices running on API 26 or higher
            this.CreateNotificationChannel();

            // Initialize Shared Preferences
            this._SharedPrefs = PreferenceManager.GetDefaultSharedPreferences(this);

            // Create Reciever to check action bluetooth disconnect
            _Reciever = new Reciever(this);
            // One receiver is registered for both ACL actions, but its OnReceive acts only on the
            // disconnected one.
            var iFilterDisRequest = new IntentFilter(BluetoothDevice.ActionAclDisconnectRequested);
            var iFilterDis = new IntentFilter(BluetoothDevice.ActionAclDisconnected);
            this.RegisterReceiver(_Reciever, iFilterDisRequest);
            this.RegisterReceiver(_Reciever, iFilterDis);

            // Load Fragments
            this._GpsStatFrag = (GpsStatFragment)this.FragmentManager.FindFragmentById(Resource.Id.GpsStatFrag);

            // These locals receive the mode fragments from either branch and are copied into
            // fields after the if, so later code does not depend on which layout was built.
            SurveyModeFragment surveyFragment = null;
            DitchModeFragment ditchFragment = null;
            MapModeFragment mapFragment = null;

            // Large devices get tab navigation, with fragments created in code. Other devices use
            // fragments declared in the landscape layout.
            if (App.DeviceType == DeviceType.Large)
            {
                mapFragment = new MapModeFragment();
                surveyFragment = new SurveyModeFragment();
                ditchFragment = new DitchModeFragment();

                this.AddTab("Survey Mode", surveyFragment);
                this.AddTab("Grading Mode", ditchFragment);
                this.AddTab("Map", mapFragment);

                // In the Large branch _SlopeGraph, _LaySlopeGraph and the layout frames stay null.
                // GraphSlope and ClearGraphSlope return there; LoadPrefrences uses the frames only
                // on the other devices.
                this.Map = mapFragment;
                // Portrait is the value that ImplementSlope and OverrideSurvey read to choose tab
                // selection over button clicks.
                this._ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
            else
            {
                // Child 0 of the ViewSwitcher holds survey mode and child 1 grading mode. The two
                // buttons switch between them and swap their backgrounds to mark the selected
                // side.
                this._ScreenOrientation = ScreenOrientation.Landscape;
                this._ViewSwticher = FindViewById<ViewSwitcher>(Resource.Id.viewSwitcher);
                var btnNext = FindViewById<Button>(Resource.Id.btnNext);
                var btnPrev = FindViewById<Button>(Resource.Id.btnPrev);
                btnNext.Click += delegate { 
                    _ViewSwticher.DisplayedChild = 1;
                    btnNext.Background = this.Resources.GetDrawable(Resource.Drawable.tab_background_selected_right);
                    btnPrev.Background = this.Resources.GetDrawable(Resource.Drawable.tab_background_default_right);

                    // GradingTabActivated runs 200 ms after the switch. ContinueWith runs on a
                    // pool thread, so the call is posted back to the UI thread.
                    Task.Delay(200).ContinueWith((t) =>
                    {
                        this.RunOnUiThread(delegate
                        {
                            ditchFragment?.GradingTabActivated();
                        });
                    });
                };
                btnPrev.Click += delegate { 
                    _ViewSwticher.DisplayedChild = 0;
                    btnPrev.Background = this.Resources.GetDrawable(Resource.Drawable.tab_background_selected_left);
                    btnNext.Background = this.Resources.GetDrawable(Resource.Drawable.tab_background_default_left);
                };

                // These fragments come from the inflated layout, so their resource ids must match
                // the landscape layout. The slope graph exists only in this branch.
                surveyFragment = (SurveyModeFragment)this.FragmentManager.FindFragmentById(Resource.Id.surveyFragTablet);
                ditchFragment = (DitchModeFragment)this.FragmentManager.FindFragmentById(Resource.Id.surveyFragLarge);
                mapFragment = (MapModeFragment)this.FragmentManager.FindFragmentById(Resource.Id.mapFrag);
                this._SlopeGraph = (SlopeGraphFragment)this.FragmentManager.FindFragmentById(Resource.Id.slopeGraphFrag);

                // Added here in survey, ditch, map order because AddTab is not used on these
                // devices.
                this._Fragments.Add(surveyFragment);
                this._Fragments.Add(ditchFragment);
                this._Fragments.Add(mapFragment);

                this.Map = mapFragment;
                this._LayGps = this.FindViewById<FrameLayout>(Resource.Id.layout_gps);
                this._LayMap = this.FindViewById<FrameLayout>(Resource.Id.layout_map);
                this._LayModes = this.FindViewById<FrameLayout>(Resource.Id.layout_mode);
                this._LaySlopeGraph = this.FindViewById<LinearLayout>(Resource.Id.layout_graph_profile);
                // The slope graph area starts collapsed. GraphSlope expands it once a profile is
                // available.
                this._LaySlopeGraph.Collapse(true);
            }
            this._DitchFragment = ditchFragment;
            this._SurveyFragment = surveyFragment;
            this._MapFragment = mapFragment;

            // Locks the orientation for this device type. OnConfigurationChanged applies it again.
            this.RequestedOrientation = this._ScreenOrientation;


            // Start Tts speaker if it found the system feature
            this._Tts = new TextToSpeech(this, this, "com.google.android.tts");

            // Load Preferences to all fragments
            this.LoadPrefrences();

            // Starts the permission chain. Each result in OnRequestPermissionsResult pops the next
            // entry.
            this.RequestPermissionStack();

            // Delayed two seconds so the startup reminder about audible sound settings appears
            // after the activity is on screen.
            Task.Delay(2000).ContinueWith(t =>
            {
                this.Notify("App generates audio notification, please make sure your sound settings are audible.", Android.Resource.Drawable.IcDialogInfo);
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
            Log.Error(TAG, "++ ON START ++");
        }
        /// <summary>
        /// Starts the Bluetooth service only when one exists and reports NONE, so a service that is
        /// already listening or connected is not restarted.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Performing this check in onResume() covers the case in which BT was
            // not enabled during onStart(), so we were paused to enable it...
            // onResume() will be called when ACTION_REQUEST_ENABLE activity returns.
            if (this._BtService != null)
            {
                // Only if the state is STATE_NONE, do we know that we haven't started already
                if (this._BtService.GetState() == BlueToothState.NONE)
                {
                    // Start the Bluetooth service
                    this._BtService.Start();
                }
            }

            // Moves focus to the main layout so no child view keeps focus after resuming.
            this._LinearLayoutMain.RequestFocus();
        }
        protected override void OnPause()
        {
            base.OnPause();
            Log.Error(TAG, "- ON PAUSE -");
        }
        protected override void OnStop()
        {
            base.OnStop();
            Log.Error(TAG, "-- ON STOP --");
        }
        /// <summary>
        /// Stops Bluetooth when the activity is destroyed. The WiFi service and the text-to-speech
        /// engine are not touched here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stop the Bluetooth services
            if (this._BtService != null)
            {
                this._BtService.Stop();
            }
            Log.Error(TAG, "--- ON DESTROY ---");
        }
        /// <summary>
        /// The activity handles configuration changes itself, so the locked orientation is restored
        /// here instead of on a rebuild.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            this.RequestedOrientation = this._ScreenOrientation;
        }

        /// <summary>
        /// Routes returns from the device list, the Bluetooth enable prompt and the settings
        /// screen. Other request codes are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            Log.Debug(TAG, "onActivityResult " + resultCode);
            switch (requestCode)
            {
                case REQUEST_CONNECT_DEVICE:
                    // The device list is only launched while _BtService exists, so a successful
                    // result can connect through it. The "device_address" extra carries the MAC
                    // address picked there.
                    if (resultCode == Result.Ok && this._BluetoothAdapter != null)
                    {
                        // Get the device MAC address
                        string address = data.Extras.GetString("device_address");
                        // Get the BLuetoothDevice object
                        BluetoothDevice device = this._BluetoothAdapter.GetRemoteDevice(address);
                        // Attempt to connect to the device
                        this._BtService.Connect(device);
                    }
                    break;
                // Second step of the first connect attempt with Bluetooth off: once the user
                // enables it, SetupBluetooth creates the service and opens the device list.
                case REQUEST_ENABLE_BT:
                    // When the request to enable Bluetooth returns
                    if (resultCode == Result.Ok)
                    {
                        // Bluetooth is now enabled, so set up a chat session
                        this.SetupBluetooth();
                    }
                    else
                    {
                        // User did not enable Bluetooth or an error occured
                        Android.Util.Log.Debug(TAG, "BT not enabled");
                        this.MakeToast(this.Resources.GetString(Resource.String.msg_bluetooth_not_enabled), ToastLength.Short, NotificationType.Warning);
                    }
                    break;
                case REQUEST_SETTINGS:
                    if (resultCode == Result.Ok)
                    {
                        // Reload happens before the changed-keys check, so every new value is
                        // applied even when a restart is also offered.
                        LoadPrefrences();
                        this._Fragments.ForEach(f => f.LoadPreferences());
                        var changedPrefs = data.GetStringArrayExtra("SettingChanged");

                        // Only a change of measurement system asks for a restart, since the units
                        // are read from App when views and values are set up.
                        if (changedPrefs.Contains("pref_ListMeasureSystem"))
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetTitle("Alert!");
                            alert.SetMessage("Changing the Measurement System requires App to be restarted, Would you like to exit now?");
                            // dummy event handler for No Button
                            alert.SetPositiveButton("No", (a, b) => { });
                            // The negative button carries "Yes". It calls base.OnBackPressed to
                            // skip this class's own back-press confirmation, clears the
                            // notification and finishes the activity.
                            alert.SetNegativeButton("Yes", (a, b) => {
                                base.OnBackPressed();
                                this.UnNotify();
                                this.Finish();
                            });
                            alert.Show();
                        }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Each case only reports the outcome. The first entry of grantResults is checked, so an
        /// empty array counts as denied. Every case then falls through to the next stacked
        /// permission.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            switch(requestCode)
            {
                case REQUEST_FINE_LOCATION:
                    if ((grantResults.Count() > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {
                        this.MakeToast("Location permission granted", ToastLength.Short);
                        // Map location is switched on only once the permission is granted. On
                        // Large devices the map fragment is the one created for the tab.
                        this._MapFragment?.EnableLocation();
                    }
                    else
                    {
                        this.MakeToast("Location permission Denied, MAP location will not work.", ToastLength.Long,NotificationType.Error);
                    }
                    break;
                case REQUEST_STORAGE:
                    if ((grantResults.Count() > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {
                        this.MakeToast("Storage permission granted", ToastLength.Short);
                    }
                    else
                    {
                        this.MakeToast("Storage permission Denied, application might not work properly.", ToastLength.Long, NotificationType.Error);
                    }
                    break;
                case REQUEST_MEDIA:
                    if ((grantResults.Count() > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {
                        this.MakeToast("Media permission granted", ToastLength.Short);
                    }
                    else
                    {
                        this.MakeToast("Media permission Denied, application might not work properly.", ToastLength.Long, NotificationType.Error);
                    }
                    break;
                case REQUEST_BT:
                    if ((grantResults.Count() > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {
                        this.MakeToast("Bluetooth permission granted", ToastLength.Short);
                    }
                    else
                    {
                        this.MakeToast("Bluetooth permission Denied, application might not work properly.", ToastLength.Long, NotificationType.Error);
                    }
                    break;
            }

            // Called whatever the outcome, so a denial does not stop the remaining permissions
            // from being asked.
            this.RequestPermissionStack();
        }

        #endregion

        #region [ Menu handlers]
        /// <summary>
        /// Keeps references to the items whose titles and enabled state change later with the
        /// connection status.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.option_menu, menu);
            this.mnuItemSimulator = menu.FindItem(Resource.Id.menu_simulator_server);
            this.mnuItemBtConnect = menu.FindItem(Resource.Id.mnu_connect_bt);
            this.mnuItemWifiConnect = menu.FindItem(Resource.Id.mnu_connect_wifi);
            this.mnuIItemFirmwareManager = menu.FindItem(Resource.Id.menu_firmware);
            return true;
        }

        /// <summary>
        /// Returning true marks the item as handled. The first Bluetooth tap returns false after
        /// starting setup.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Handle item selection

            switch (item.ItemId)
            {
                case Resource.Id.mnu_connect_bt: // Open Controller Bluetooth
                    // With no service yet, SetupBluetooth either asks to enable Bluetooth or
                    // creates the service and opens the device list.
                    if (this._BtService == null)
                    {
                        this.SetupBluetooth();
                        return false;
                    }

                    // Tapping while connected disconnects. Any other state, including connecting,
                    // opens the device list to pick a device.
                    if (this._BtService.GetState() == BlueToothState.CONNECTED)
                    {
                        this._BtService.Stop();
                    }
                    else
                    {
                        ShowBluetoothDevices();
                    }
                    return true;
                case Resource.Id.mnu_connect_wifi: // Open Controller WiFi
                    // A null service means the tap is a connect request. A non-null one, including
                    // the simulator, means a disconnect.
                    if (this._WifiService == null)
                    {
                        // The non-AutoBotz WifiService is treated as usable without a Connect call
                        // here, and the menu item is turned back on only by a device-state change.
                        var serviceUsable = false;
                        // Disabled until the device-state handler re-enables it, so a second tap
                        // cannot start another connection meanwhile.
                        this.mnuItemWifiConnect.SetEnabled(false);

                        // Only this branch subscribes to firmware-version events, so the firmware
                        // manager's installed version is filled only by this service type.
                        if (App.UseAutoBotzController)
                        {
                            _WifiService = new AlrenoWifiService(this, App.LogAnalytics);
                            this._WifiService.OnDeviceStateChanged += _WifiService_OnDeviceStateChanged;
                            this._WifiService.OnFirmwareVersionUpdate += _WifiService_OnFirmwareVersionUpdate;
                            serviceUsable = this._WifiService.Connect();
                        }
                        else
                        {
                            this._WifiService = new WifiService(this, new MyHandler(this), App.LogAnalytics);
                            this._WifiService.OnDeviceStateChanged += _WifiService_OnDeviceStateChanged;
                            serviceUsable = true;
                        }

                        // GNSS and auto-preset handlers are attached only when the service is
                        // considered usable. After a failed Connect the service field stays set,
                        // so the next tap takes the disconnect path.
                        if (serviceUsable)
                        {
                            this._WifiService.OnAutoPresetsTableUpated += _WifiService_OnAutoPresetsTableUpated;
                            this._WifiService.OnGnssUpdated += _WifiService_OnGnssUpdated;
                        }
                        else
                        {
                            this.MakeToast("Unable to establish connection with Controller !",ToastLength.Long, NotificationType.Error);
                        }
                    }
                    else
                    {
                        // Handlers are removed and the field cleared one second later, on a pool
                        // thread, after Disconnect has had time to report its final state.
                        this._WifiService.Disconnect();
                        Task.Delay(1000).ContinueWith(t =>
                        {
                            if (this._WifiService != null)
                            {
                                this._WifiService.OnGnssUpdated -= _WifiService_OnGnssUpdated;
                                this._WifiService.OnAutoPresetsTableUpated -= _WifiService_OnAutoPresetsTableUpated;
                                this._WifiService.OnDeviceStateChanged -= _WifiService_OnDeviceStateChanged;
                                this._WifiService = null;
                            }
                        });
                    }
                    return true;
                case Resource.Id.action_settings:
                    Intent settings = new Intent(this, typeof(SettingActivity));
                    StartActivityForResult(settings, REQUEST_SETTINGS);
                    return true;
                // The simulator fragment is created once and then acts as the controller service
                // with the same handlers as WiFi. Later taps only show the dialog again.
                case Resource.Id.menu_simulator_server:
                    if (this._SimFrag == null)
                    {
                        this._SimFrag = new SimulatorFragment();
                        // Replaces whatever WiFi service was held, without disconnecting it or
                        // removing its handlers.
                        this._WifiService = this._SimFrag;
                        this._WifiService.OnDeviceStateChanged += _WifiService_OnDeviceStateChanged;
                        this._WifiService.OnAutoPresetsTableUpated += _WifiService_OnAutoPresetsTableUpated;
                        this._WifiService.OnGnssUpdated += _WifiService_OnGnssUpdated;
                    }
                    this._SimFrag.Show(FragmentManager, "SimFrag");
                    return true;
                case Resource.Id.menu_open_folder:
                    OpenWorkFolder();
                    return true;
                case Resource.Id.menu_firmware:
                    if (this._firmwareFrag == null)
                    {
                        this._firmwareFrag = new CaltaNo.Fragments.FirmwareManagerFragment();
                    }

                    // The installed version is refreshed on every opening because firmware events
                    // can change it between openings.
                    this._firmwareFrag.VersionInstalled = _firmwareVersion;
                    this._firmwareFrag.Show(FragmentManager, "FirmwareManagerFragment");
                    return true;
                // Demo that clears the map, moves the view to the first of ten fixed points with
                // the value 20, then draws the track point by point every 500 ms on the UI thread.
                case Resource.Id.menu_demo2:
                    var testCoord = new List<Coordinates>()
                    {
                        new Coordinates(49.71068181, -98.52681058, 100),
                        new Coordinates(49.71077165, -98.52680971, 100),
                        new Coordinates(49.71086148, -98.52680884, 100),
                        new Coordinates(49.71095132, -98.52680796, 100),
                        new Coordinates(49.71104115, -98.52680709, 100),
                        new Coordinates(49.71113042, -98.52666736, 100),
                        new Coordinates(49.71121969, -98.52652764, 100),
                        new Coordinates(49.71135359, -98.52631805, 100),
                        new Coordinates(49.71117392, -98.52631979, 100),
                        new Coordinates(49.71099425, -98.52632154, 100),
                    };
                    this._Map.Clear();
                    _Map.FlyTo(testCoord.First(), 20);
                    // The loop runs on a pool thread so the delays do not block the UI. Each
                    // drawing call is posted back with RunOnUiThread.
                    Task.Run(async () => 
                    {
                        foreach (var coords in testCoord)
                        {
                            this.RunOnUiThread(() => { 
                                this._Map.DrawTrack(coords, CalmeRo.Utility.GetGreenToRedColor(100).ToAndroid());
                            });
                            await Task.Delay(500);
                        }
                        await Task.Delay(1000);
                    });
                    return true;
                case Resource.Id.menu_calibration_height:
                    if (this._autoCalibrationFragment == null)
                    {
                        this._autoCalibrationFragment = new CaltaNo.Fragments.AutoHeightCalibrationFragment();
                    }
                    // The interpolator is assigned before every Show, so the dialog gets the one
                    // from the latest ImplementSlope, or null if none has run.
                    this._autoCalibrationFragment.Interpolator = this._interpolator;
                    this._autoCalibrationFragment.Show(FragmentManager, "AutoHeightCalibrationFragment");
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the default back action with a confirmation. Only the "Yes" button, which is
        /// the negative button, closes the app.
        /// </summary>
        public override void OnBackPressed()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("Alert!");
            alert.SetMessage("Are you sure to close this app? Pressing 'Yes' will close all running Survey/Grading processes, so please make sure to Stop any on-going process !");
            // dummy event handler for No Button
            alert.SetPositiveButton("No", (a, b) => { });
            // After finishing the task's activities the process is ended with JavaSystem.Exit(0),
            // which also stops any running survey or grading work and open connections.
            alert.SetNegativeButton("Yes", (a, b) => {
                base.OnBackPressed();
                this.UnNotify();
                this.FinishAffinity();
                JavaSystem.Exit(0);
            });
            alert.Show();
        }
        #endregion

        #region [ Global Exception Handlers ]
        /// <summary>
        /// ExceptionObject is cast to System.Exception before being handed to the shared handler.
        /// </summary>
        private void HandleUnhandledException(object sender, System.UnhandledExceptionEventArgs args)
        {
            this.HandleGlobalException(sender, (System.Exception)args.ExceptionObject);
        }

        /// <summary>
        /// Covers exceptions raised through the Android runtime bridge, which arrive apart from
        /// AppDomain's event.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            this.HandleGlobalException(sender, e.Exception);
        }

        /// <summary>
        /// Can be raised from any thread, so the toast is shown on the UI thread.
        /// </summary>
        private void HandleGlobalException(object sender, System.Exception e)
        {
            this.RunOnUiThread(() => this.MakeToast("Oops! Operation Failed, error has been reported !", ToastLength.Long, NotificationType.Error));
            // The exception is logged with a fixed "Where" tag so reports from this handler can be
            // told apart.
            App.LogAnalytics.LogException(e, new Dictionary<string, string> { { "Where", "MainActivity Global Exception" } });
        }
        #endregion

        #region [ Event Handlers ]
        /// <summary>
        /// Creates the Bluetooth service only once and only while the adapter is enabled. With
        /// Bluetooth disabled it asks the user to enable it, and the enable result comes back
        /// through OnActivityResult.
        /// </summary>
        private void SetupBluetooth()
        {
            Log.Debug(TAG, "Setup()");

            if (this._BluetoothAdapter != null)
            {
                // If BT is not on, request that it be enabled.
                if (this._BluetoothAdapter.IsEnabled == false)
                {
                    // The result comes back as REQUEST_ENABLE_BT, whose handler calls this method
                    // again.
                    Intent enableIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                    StartActivityForResult(enableIntent, REQUEST_ENABLE_BT);
                    // Otherwise, setup the chat session
                }
                else if (_BtService == null)
                {
                    // only create a new service if BluetoothService was not already constructed.
                    this._BtService = new CaltaNo.Comms.BluetoothService(this, new MyHandler(this));
                    ShowBluetoothDevices();
                }
            }
            else
            {
                this.MakeToast("Bluetooth not available", ToastLength.Short, NotificationType.Warning);
            }
        }

        /// <summary>
        /// Each GNSS update from WiFi or the simulator replaces the Nmea data directly, with no
        /// NMEA text parsing.
        /// </summary>
        private void _WifiService_OnGnssUpdated(object sender, GPSData e)
        {
            this._Nmea.Data = e;
        }

        /// <summary>
        /// Saves the controller's auto min and max presets as preference strings. They are not
        /// pushed to the fragments until preferences are next reloaded.
        /// </summary>
        private void _WifiService_OnAutoPresetsTableUpated(object sender, (string Min, string Max) e)
        {
            var prefEditor = _SharedPrefs.Edit();
            prefEditor.PutString("pref_AutoMin", e.Min);
            prefEditor.PutString("pref_AutoMax", e.Max);
            Log.Info(TAG, "AutoPresets Loaded Min:" + e.Min + ",Max:" + e.Max);
            prefEditor.Apply();
        }

        /// <summary>
        /// Event Handler for WifiService
        /// Receive Device State Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _WifiService_OnDeviceStateChanged(object sender, (CalmeRo.Comm.DeviceState State, string DeviceName) e)
        {
            // Services may raise this from a background thread, so all view and menu changes are
            // posted to the UI thread.
            this.RunOnUiThread(() =>
            {
                this.connectedDeviceName = e.DeviceName;
                // Re-enabled for every state, which ends the lock set by the WiFi menu tap.
                this.mnuItemWifiConnect.SetEnabled(true);
                // Connected shows the device name, offers Disconnect, posts the ongoing
                // notification and raises OnWifiConnected. Every other state is treated as
                // disconnected.
                switch (e.State)
                {
                    case CalmeRo.Comm.DeviceState.Connected:
                        this.txtStatus.SetText(Resource.String.title_connected);
                        this.txtStatus.Append(this.connectedDeviceName);
                        this.mnuItemWifiConnect.SetTitle(Resource.String.menu_disconnect);
                        this.Notify(this.txtStatus.Text, Resource.Drawable.ic_stat_action_settings_input_antenna);
                        this.OnWifiConnected?.Invoke(null, null);
                        this.MakeToast($"Connected to {e.DeviceName}", ToastLength.Short, NotificationType.Information);
                        App.LogAnalytics.LogEvent($"Connected to WiFi:{this.connectedDeviceName}");
                        break;
                    default:
                        this.txtStatus.SetText(Resource.String.title_notconnected);
                        this.mnuItemWifiConnect.SetTitle(Resource.String.menu_connect);
                        this.UnNotify();
                        this.OnWifiDisconnected?.Invoke(null, null);
                        break;
                }
            });
        }

        /// <summary>
        /// Keeps the latest version for the firmware manager. A toast is shown only when the update
        /// message has visible text.
        /// </summary>
        private void _WifiService_OnFirmwareVersionUpdate(object sender, (string Version, string UpdateMsg) e)
        {
            this._firmwareVersion = e.Version;
            if (!string.IsNullOrWhiteSpace(e.UpdateMsg))
            {
                this.RunOnUiThread(() => { 
                    this.MakeToast(e.UpdateMsg, ToastLength.Long);
                });
            }
        }

        /// <summary>
        /// Created on the UI thread, so messages from the Bluetooth or WiFi service are handled
        /// there and may touch views. It reaches the activity only through its stored reference.
        /// </summary>
        private class MyHandler : Handler
        {
            private MainActivity2 _Activity;
            public MyHandler(MainActivity2 activity)
            {
                this._Activity = activity;
            }
            public override void HandleMessage(Message msg)
            {
                // What selects the message kind. For state changes, Arg1 holds the new state.
                switch (msg.What)
                {
                    case (int)UiMessage.MESSAGE_STATE_CHANGE:
                        Log.Info(MainActivity2.TAG, "MESSAGE_STATE_CHANGE: " + msg.Arg1);
                        // Bluetooth and WiFi states share this switch by int value. C# rejects
                        // duplicate case constants, so these enum values are all distinct.
                        switch (msg.Arg1)
                        {
                            case (int)BlueToothState.CONNECTED:
                                this._Activity.txtStatus.SetText(Resource.String.title_connected);
                                this._Activity.txtStatus.Append(this._Activity.connectedDeviceName);
                                this._Activity.mnuItemBtConnect.SetTitle(Resource.String.menu_disconnect);
                                this._Activity.Notify(this._Activity.txtStatus.Text, Resource.Drawable.ic_stat_action_settings_input_antenna);
                                this._Activity.OnBlueToothConnected?.Invoke(null, new EventArgs());
                                App.LogAnalytics.LogEvent($"Connected to BlueTooth:{this._Activity.connectedDeviceName}");
                                break;
                            case (int)BlueToothState.CONNECTING:
                                this._Activity.txtStatus.SetText(Resource.String.title_connecting);
                                break;
                            case (int)BlueToothState.LISTEN:
                            case (int)BlueToothState.NONE:
                                this._Activity.txtStatus.SetText(Resource.String.title_notconnected);
                                this._Activity.mnuItemBtConnect.SetTitle(Resource.String.menu_connect);
                                this._Activity.UnNotify();
                                this._Activity.OnBlueToothDisconnected?.Invoke(null, new EventArgs());
                                break;

                                // Wifi States
                            case (int) CalmeRo.Comm.DeviceState.Connected:
                                // Mirrors the Connected branch of the WiFi event handler for the
                                // service that reports through this handler.
                                this._Activity.txtStatus.SetText(Resource.String.title_connected);
                                this._Activity.txtStatus.Append(this._Activity.connectedDeviceName);
                                this._Activity.mnuItemWifiConnect.SetTitle(Resource.String.menu_disconnect);
                                this._Activity.Notify(this._Activity.txtStatus.Text, Resource.Drawable.ic_stat_action_settings_input_antenna);
                                this._Activity.OnWifiConnected?.Invoke(null, null);
                                App.LogAnalytics.LogEvent($"Connected to WiFi:{this._Activity.connectedDeviceName}");
                                break;
                            case (int)CalmeRo.Comm.DeviceState.Disconnected:
                                this._Activity.txtStatus.SetText(Resource.String.title_notconnected);
                                this._Activity.mnuItemWifiConnect.SetTitle(Resource.String.menu_connect);
                                this._Activity.UnNotify();
                                this._Activity.OnWifiDisconnected?.Invoke(null, null);
                                break;
                        }
                        break;
                    case (int)UiMessage.MESSAGE_WRITE:
                        // construct a string from the buffer
                        Java.Lang.String writeMessage = new Java.Lang.String((byte[])msg.Obj);
                        break;
                    // Bluetooth sends raw bytes, with Arg1 as the number of valid bytes, which
                    // become NMEA text for Nmea.Push. Without bytes, a serialized GPSData under
                    // "GPSDATA" replaces Nmea.Data.
                    case (int)UiMessage.MESSAGE_READ:
                        if (msg.Obj != null)
                        {
                            Java.Lang.String readMessage = new Java.Lang.String((byte[])msg.Obj, 0, msg.Arg1);
                            this._Activity.Nmea.Push(readMessage.ToString());
                        }
                        else if (msg.Data != null)
                        {
                            var gpsData = Utility.Deserialize(msg.Data.GetString("GPSDATA"), typeof(GPSData)) as GPSData;
                            this._Activity.Nmea.Data = gpsData;
                        }
                        break;
                    // The device name is stored before the CONNECTED state message can use it for
                    // the status text.
                    case (int)UiMessage.MESSAGE_DEVICE_NAME:
                        // save the connected device's name
                        this._Activity.connectedDeviceName = msg.Data.GetString(UiMessage.DEVICE_NAME.ToString());
                        this._Activity.MakeToast("Connected to " + this._Activity.connectedDeviceName, ToastLength.Short, NotificationType.Information);
                        break;
                    case (int)UiMessage.MESSAGE_TOAST:
                        this._Activity.MakeToast(msg.Data.GetString(UiMessage.TOAST.ToString()), ToastLength.Short, NotificationType.Information);
                        break;
                }
            }
        }

        /// <summary>
        /// Listens for ACL broadcasts registered in OnCreate and stops the Bluetooth service when
        /// the link drops, which moves the service state back toward NONE.
        /// </summary>
        public class Reciever : BroadcastReceiver
        {
            private MainActivity2 _Activity;
            public Reciever(MainActivity2 activity)
            {
                this._Activity = activity;
            }
            public override void OnReceive(Context context, Intent intent)
            {
                // A disconnect request is received but ignored. Only an actual disconnect stops
                // the service.
                if (intent.Action == BluetoothDevice.ActionAclDisconnected)
                {
                    this._Activity?._BtService?.Stop();
                }
            }
        }
        #endregion

        #region [ Methods ]
        /// <summary>
        /// Does nothing while no Bluetooth service exists, so OnActivityResult never gets a device
        /// address without a service to connect.
        /// </summary>
        private void ShowBluetoothDevices()
        {
            // Launch the DeviceListActivity to see devices and do scan
            if (this._BtService != null)
            {
                Intent serverIntent = new Intent(this, typeof(DeviceListActivity));
                StartActivityForResult(serverIntent, REQUEST_CONNECT_DEVICE);
            }
        }

        /// <summary>
        /// Reads preferences into the GPS fragment and Nmea, and sets the default distance unit. On
        /// devices other than Large it also applies the visibility of the three panes and rebuilds
        /// the activity when one of them is shown again.
        /// </summary>
        private void LoadPrefrences()
        {
            var sPref = PreferenceManager.GetDefaultSharedPreferences(this);
            // Defaults to true, so when the preference is missing only RTK-fixed positions are
            // logged.
            this._GpsStatFrag.OnlyRtkFix = sPref.GetBoolean("pref_LogRtkFix", true);

            var gpsHeight = Convert.ToDouble(sPref.GetString("pref_GpsToBladeHeight", this.Resources.GetString(Resource.String.pref_default_gps_to_blade)));
            this._Nmea.GpsAntennaHeight = new Distance(gpsHeight, App.MinorUnit);

            // A static setting, so it changes the default units for every Distance in the app.
            Distance.DefaultUnits = App.SemiMajorUnit;

            if (App.DeviceType != DeviceType.Large)
            {
                var show = sPref.GetBoolean("pref_ShowGnssFrag", true);
                var reCreateForGps = this.ShowHideView(this._LayGps, show);

                show = sPref.GetBoolean("pref_ShowMapFrag", true);
                var reCreateForMap = this.ShowHideView(this._LayMap, show);

                show = sPref.GetBoolean("pref_ShowModeFrag", true);
                var reCreateForModes = this.ShowHideView(this._LayModes, show);

                // Recreate runs only when a pane that was gone is shown again. Hiding a pane needs
                // no rebuild.
                if (reCreateForGps || reCreateForMap || reCreateForModes)
                    this.Recreate();
            }
        }

        /// <summary>
        /// Returns true only when a view that was Gone is expanded. For example, showing a Gone
        /// pane returns true, showing a visible pane returns false, and hiding any pane collapses
        /// it and returns false.
        /// </summary>
        private bool ShowHideView(View view, bool show)
        {
            var reCreateFlag = false;
            if (show)
            {
                if (view.Visibility == ViewStates.Gone)
                {
                    view.Expand(false);
                    reCreateFlag = true;
                }

            }
            else
            {
                view.Collapse(false);
            }

            return reCreateFlag;
        }

        /// <summary>
        /// Adds a tab and its fragment for the Large layout. The fragment is added hidden, and only
        /// tab selection shows it, so at most one mode fragment is visible at a time.
        /// </summary>
        private void AddTab(string tabText, IPreference fragment)
        {
            var tab = this.ActionBar.NewTab();
            tab.SetText(tabText);
            tab.SetTag(tabText);

            this._Fragments.Add(fragment);

            var transaction = FragmentManager.BeginTransaction();
            // Added to the shared fragContent container right away, so its state survives tab
            // switches because it is hidden rather than removed.
            transaction.Add(Resource.Id.fragContent, fragment as Fragment);
            transaction.Hide(fragment as Fragment);
            transaction.Commit();
            
            tab.TabSelected += (sender, e) =>
            {
                // _SelectedFragment holds the tab shown before, so it is hidden first and the tab
                // shown only gets a show step.
                if (this._SelectedFragment != null)
                    e.FragmentTransaction.Hide(this._SelectedFragment as Fragment);

                e.FragmentTransaction.Show(fragment as Fragment);
                this._SelectedFragment = fragment;
                // The GPS status fragment is visible only with survey mode. Grading and map hide
                // it in separate transactions.
                if (this._SelectedFragment is DitchModeFragment)
                {
                    FragmentManager.BeginTransaction().Hide(_GpsStatFrag).Commit();
                }
                else if (this._SelectedFragment is SurveyModeFragment)
                {
                    if (this._GpsStatFrag != null)
                        FragmentManager.BeginTransaction().Show(_GpsStatFrag).Commit();
                }
                else if (this._SelectedFragment is MapModeFragment)
                {
                    FragmentManager.BeginTransaction().Hide(_GpsStatFrag).Commit();
                }
            };
            // Nothing is needed on unselect, because the next TabSelected hides the previous
            // fragment.
            tab.TabUnselected += (sender, e) =>
            {
            };
            this.ActionBar.AddTab(tab);
        }

        /// <summary>
        /// CallerMemberName fills the name when a caller omits it. The Map setter passes "Map"
        /// explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Opens the app's work folder in any app that can view it. If none can, the user gets a
        /// toast suggesting a file explorer.
        /// </summary>
        private void OpenWorkFolder()
        {
            var uri = global::Android.Net.Uri.Parse(App.DaRootDirectory);
            var pIntent = new Intent(Intent.ActionView);
            pIntent.SetDataAndType(uri, "*/*");
            try
            {
                if (pIntent.ResolveActivityInfo(this.PackageManager, 0) != null)
                {
                    this.StartActivity(Intent.CreateChooser(pIntent, "Select File Manager"));
                }
                else
                {
                    // Thrown on purpose so that no matching app and a failing StartActivity end in
                    // the same catch and the same toast.
                    throw new ActivityNotFoundException();
                }
            }
            catch (ActivityNotFoundException)
            {
                this.MakeToast("To View saved files, please install a third party File Explorer (e.g ES,Cx).", ToastLength.Long, NotificationType.Warning);
            }
        }

        /// <summary>
        /// Notification channels exist only from API 26. Older versions return early and
        /// notifications use the channel id without it.
        /// </summary>
        private void CreateNotificationChannel()
        {
            if ((int)Build.VERSION.SdkInt < 26) return;

            var channel = new NotificationChannel(ChannelId, "Default", NotificationImportance.Default)
            {
                Description = "DA Default"
            };
            
            var manager = (NotificationManager)this.GetSystemService(Context.NotificationService);
            manager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Called when a slope is ready. It switches to grading (tab index 1 in portrait, or a
        /// click on the grading button in landscape), hands the interpolator to the ditch fragment
        /// and keeps it for the calibration dialog.
        /// </summary>
        public void ImplementSlope(IInterpolator<Distance> interpolator)
        {
            if (this._ScreenOrientation == ScreenOrientation.Portrait)
            {
                this.ActionBar.SetSelectedNavigationItem(1);
            }
            else if(this._ScreenOrientation == ScreenOrientation.Landscape)
            {
                var btnGrading = FindViewById<Button>(Resource.Id.btnNext);
                btnGrading?.PerformClick();
            }
            // In landscape the button click also schedules GradingTabActivated 200 ms later, so
            // the fragment gets the interpolator first.
            this._DitchFragment.ImplementSurvey(interpolator);
            this._interpolator = interpolator;
        }

        /// <summary>
        /// Fills the graph with the target profile, track and terrain profile, initializes it,
        /// shares it with the ditch fragment and expands its area. On Large devices there is no
        /// graph, so nothing happens.
        /// </summary>
        public void GraphSlope(List<PointD> profile, List<Coordinates> track, List<PointD> terrainProfile)
        {
            if (this._SlopeGraph == null) return;
            this._SlopeGraph.TargetProfile = profile;
            this._SlopeGraph.Track = track;
            this._SlopeGraph.TerrainProfile = terrainProfile;
            this._SlopeGraph.Initialize();
            this._DitchFragment.SlopeGraph = this._SlopeGraph;
            this._LaySlopeGraph.Expand(true);
        }

        /// <summary>
        /// Clears and collapses the graph where one exists. Like GraphSlope it returns early when
        /// there is none.
        /// </summary>
        public void ClearGraphSlope()
        {
            if (this._SlopeGraph == null) return;
            this._SlopeGraph.Clear();
            this._LaySlopeGraph.Collapse(true);
        }

        /// <summary>
        /// Switches to survey mode (tab index 0 in portrait, or a click on the survey button in
        /// landscape) and then loads the given points into the survey fragment.
        /// </summary>
        public void OverrideSurvey(List<Coordinates> surveyPoints)
        {
            if (this._ScreenOrientation == ScreenOrientation.Portrait)
            {
                this.ActionBar.SetSelectedNavigationItem(0);
            }
            else if (this._ScreenOrientation == ScreenOrientation.Landscape)
            {
                var btnSurvey = FindViewById<Button>(Resource.Id.btnPrev);
                btnSurvey?.PerformClick();
            }
            this._SurveyFragment.SetSurvey(surveyPoints);
        }

        /// <summary>
        /// Pops one permission per call. It stops to wait for the user only when a request dialog
        /// is shown. Otherwise it recurses to the next entry until the stack is empty.
        /// </summary>
        public void RequestPermissionStack()
        {
            if (this._permissionStack.Count > 0)
            {
                var permission = this._permissionStack.Pop();
                // Below API 23 permissions are granted at install, so every entry is popped
                // without asking. Entries whose IsRequired is false for the running SDK are
                // skipped the same way.
                if ((int)Build.VERSION.SdkInt >= 23 && permission.IsRequired((int)Build.VERSION.SdkInt))
                {
                    if (this.CheckSelfPermission(permission.Type) != Android.Content.PM.Permission.Granted)
                    {
                        // The answer arrives in OnRequestPermissionsResult under the entry's
                        // request id, and that method calls this one again to continue.
                        this.RequestPermissions(new string[] { permission.Type }, permission.RequestId);
                    }
                    else
                    {
                        // Already granted, so it moves straight on to the next entry.
                        this.RequestPermissionStack();
                    }
                }
                else
                {
                    this.RequestPermissionStack();
                }
            }
        }
        #endregion
    }
}
