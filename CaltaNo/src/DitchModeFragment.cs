using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Locations;
using Android.Graphics;
using Android.Preferences;
using SelleTia;
using SelleTia.Serialization;
using SelleTia.Interpolation;
using CalmeRo.Comm;

using CaltaNo;
using GradingAssistDemo.Models;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalmeRo.Grading;
using CalmeRo.Extensions;
using static Android.Icu.Text.ListFormatter;
using Fragment = Android.App.Fragment;
using Android.Media;
using System.Globalization;

namespace CaltaNo
{
    public class DitchModeFragment : Fragment, IPreference
    {

    #region Fields

    private Distance UnitPerArrow = new Distance(2, App.MinorUnit); //2 inches per arrow
    private Distance ElevationDelta = new Distance(2, App.MinorUnit); //Depth adjust of 2 in

    private ushort AutoPresetMin;
    private ushort AutoPresetMax;

    private byte CrsLower = 5;
    private byte CrsRaise = 5;
    private bool DoDrawOnMap = true; 	
    private bool EnableCtrlCmds = true;	

    private bool _DoSendCmd = true;		

    /// <summary>
    /// Minimum spacing, taken from App.MapMarkerInterval, between drawn map points and between
    /// stored track points.
    /// </summary>
    private Distance _MapOffset = 0;		//Store a distance so we track only after travelling this distance. Must be re-calculated when changing markers.

    private Nmea _Nmea;
    private Coordinates _StartPosition;
    private Coordinates _CurrentPosition;
    private Coordinates _PreviousPosition;
    private Distance GpsHeight = 0;

    private ITrackSerializer _Serializer;	
    private Track _Track;
    private bool _IsNewDitchWork = true;

    private bool IsOverDepthMarkerEnabled;
    private Distance _NudgeOffset = 0;
    
    private CalmeRo.Comm.IControllerCommService _WifiService;
    
    private readonly object nmeaLock = new object();
    private readonly object ditchLock = new object();
   
    private IMap _Map = null;

    private INotifyPropertyChanged _INotifiableActivity = null;

    // The handlers given to the activity in OnCreateView, kept so OnDestroyView can remove them.
    private PropertyChangedEventHandler _OnActivityPropertyChanged;
    private EventHandler _OnBlueToothConnected;
    private EventHandler _OnWifiConnected;

    #endregion

    #region SyneLia INTEGRATION

    private bool IsDitching
    {
        get => _IsDitching;
        set
        {
            _IsDitching = value;
            gradingGuidanceControl.IsDitching = value;
        }
    }
    private bool _IsDitching = false;

    public bool IsInProgress => IsDitching;

    private Coordinates? StartPosition
    {
        get { return _StartPosition; }
        set
        {
            // A null assignment empties the stored coordinates in place rather than holding a
            // null.
            if (value != null) { _StartPosition = value.Value; }
            else { _StartPosition.Empty(); }
        }
    }
    private Coordinates? CurrentPosition
    {
        get { return _CurrentPosition; }
        set
        {
            if (value != null) { _CurrentPosition = value.Value; }
            else { _CurrentPosition.Empty(); }
        }
    }
  
    public Distance NudgeOffset
    {
        get { return _NudgeOffset; }
        set
        {
            _NudgeOffset = value;
            txtNudgeOffset.Text = _NudgeOffset.Convert(App.MinorUnit).ToString();
        }       
    }

    public IInterpolator<Distance> Interpolator
    {
        get => _Interpolator;
        private set
        {
            _Interpolator = value;
            // A set interpolator disables manual target entry, and clearing it re-enables entry.
            UpdateUserGradeControls(_Interpolator == null);            
        }
    }
    private IInterpolator<Distance> _Interpolator = null;

    public ISlopeGraph SlopeGraph { get; set; }

    private GradingEngine GradingEngine
    {
        get => _GradingEngine;
        set
        {
            _GradingEngine = value;

            if (_GradingEngine == null)
            {
                UpdateNudgeGradeControls(false, false);
                return;
            }
            UpdateNudgeGradeControls((_GradingEngine is AutoNudgeGradingEngine), (_GradingEngine is ManualNudgeGradingEngine));
        }
    }
    private GradingEngine _GradingEngine = null;

    private int NudgeCurrentPass
    {
        get => _NudgeCurrentPass;
        set 
        { 
            _NudgeCurrentPass = value; 
            txtNudgePass.Text = _NudgeCurrentPass.ToString();            
        }
    }
    private int _NudgeCurrentPass = 1;

    #endregion

    #region PREFERENCES
    
    //Control alerts on surpassed bar between guidance arrows
    private bool _BeepOnBar = false;

    private INotifyUser _Notifier;
    
    private MediaPlayerHelper _MediaPlayer;

    private double _lastTargetElev = 0;

    private double _PidKp = 0;
    private double _PidKi = 0;
    private double _PidKd = 0;

    public void LoadPreferences()
    {
        ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this.Activity);

        int inchesPerArrow = int.Parse(sharedPreferences.GetString("pref_DitchInchesPerArrow", Resources.GetInteger(Resource.Integer.pref_DitchInchesPerArrow_default).ToString()));
        UnitPerArrow = new Distance(inchesPerArrow, App.MinorUnit);

        int depthDeltaInch = int.Parse(sharedPreferences.GetString("pref_DitchElevationDelta", Resources.GetInteger(Resource.Integer.pref_DitchElevationDelta_default).ToString()));
        ElevationDelta = new Distance(depthDeltaInch, App.MinorUnit);

        CrsRaise = byte.Parse(sharedPreferences.GetString("pref_ListCrsRaise", Resources.GetInteger(Resource.Integer.pref_ListCrsRaise_default).ToString()));
        CrsLower = byte.Parse(sharedPreferences.GetString("pref_ListCrsLower", Resources.GetInteger(Resource.Integer.pref_ListCrsLower_default).ToString()));

        AutoPresetMin = ushort.Parse(sharedPreferences.GetString("pref_AutoMin", Resources.GetInteger(Resource.Integer.pref_AutoMin_default).ToString()));
        AutoPresetMax = ushort.Parse(sharedPreferences.GetString("pref_AutoMax", Resources.GetInteger(Resource.Integer.pref_AutoMax_default).ToString()));

        DoDrawOnMap = sharedPreferences.GetBoolean("pref_DrawOnMap", DoDrawOnMap);
        EnableCtrlCmds = sharedPreferences.GetBoolean("pref_SendCmd", EnableCtrlCmds);
        _MapOffset = App.MapMarkerInterval;

        IsOverDepthMarkerEnabled = sharedPreferences.GetBoolean("pref_OverDepthMarker", IsOverDepthMarkerEnabled);

        // The preference value is read in the minor unit.
        GpsHeight.Value = Convert.ToDouble(sharedPreferences.GetString("pref_GpsToBladeHeight", this.Resources.GetString(Resource.String.pref_GpsToBladeHeight)));
        GpsHeight.Units = App.MinorUnit;

        _BeepOnBar = App.AlertOnBar;

        //Update PID gains
        _PidKp = Convert.ToDouble(sharedPreferences.GetString("pref_PidKp", this.Resources.GetString(Resource.String.pref_PidKp_default)));
        _PidKi = Convert.ToDouble(sharedPreferences.GetString("pref_PidKi", this.Resources.GetString(Resource.String.pref_PidKi_default)));
        _PidKd = Convert.ToDouble(sharedPreferences.GetString("pref_PidKd", this.Resources.GetString(Resource.String.pref_PidKd_default)));

        //Send command to update from controller - why? because grading engine may raise or lower the grader depending on sensitivity and check cut markers.
        Task.Run(async () =>
        {
            await UpdateControllerSensitivity();

            await Task.Delay(500);

            await UpdatePidGains();
        });

    }

    #endregion

    #region FRAGMENT OVERRIDES

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        //Create view and locate controls
        base.OnCreateView(inflater, container, savedInstanceState);
        View view = inflater.Inflate(Resource.Layout.fragment_ditchmode, container, false);

        //Start command exception monitoring
        AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

        _MediaPlayer = new MediaPlayerHelper(Activity);

        //INotify Interface for Bluetooth and Map events
        _Nmea = ((INmeaable)Activity).Nmea;
        _Nmea.OnNmeaData += _Nmea_OnNmeaData;
        _Notifier = Activity as INotifyUser;
        _Map = ((IMappable)Activity).Map;
        _INotifiableActivity = Activity as INotifyPropertyChanged;
        // Tracks replacement of the activity's map so drawing always targets the current instance.
        _INotifiableActivity.PropertyChanged += _OnActivityPropertyChanged = (sender, e) => { if (e.PropertyName == "Map") { _Map = ((IMappable)Activity).Map; } };

        IBluetoothable btServiceInterface = (IBluetoothable)this.Activity;
        // A Bluetooth connection stops this fragment's NMEA handling and disables start and reset.
        // Nothing shown here resubscribes.
        btServiceInterface.OnBlueToothConnected += _OnBlueToothConnected = async (s, e) => { _Nmea.OnNmeaData -= _Nmea_OnNmeaData; btnDitchToggle.Enabled = false; btnReset.Enabled = false; await Task.CompletedTask; };
        btServiceInterface.OnBlueToothDisconnected += OnDeviceDisconnected;

        IWifiable wifiServiceInterface = (IWifiable)Activity;

        wifiServiceInterface.OnWifiConnected += _OnWifiConnected = async (s, e) => { await OnDeviceConnected(s, e); };
        wifiServiceInterface.OnWifiDisconnected += OnDeviceDisconnected;

        //Locate GUI Controls
        gradingGuidanceControl = view.FindViewById<GradingGuidanceControl>(Resource.Id.elevation_arrows);

        //Raise & Lower Grader
        btnNIncDepth = view.FindViewById<Button>(Resource.Id.btnIncDepth);
        btnNIncDepth.Click += BtnIncDepth_Click;
        btnNDecDepth = view.FindViewById<Button>(Resource.Id.btnDecDepth);
        btnNDecDepth.Click += BtnDecDepth_Click;

        btnRaiseGrader = view.FindViewById<Button>(Resource.Id.btnRaiseGrader);
        btnRaiseGrader.Touch += btnRaiseGrader_Click;
        btnRaiseGrader.Enabled = false;

        btnLowerGrader = view.FindViewById<Button>(Resource.Id.btnLowerGrader);
        btnLowerGrader.Enabled = false;
        btnLowerGrader.Touch += btnLowerGrader_Click;

        btnDitchToggle = view.FindViewById<Button>(Resource.Id.btnDitchToggle);
        btnDitchToggle.Click += btnDitchToggle_Click;

        btnReset = view.FindViewById<Button>(Resource.Id.btnResetDitch);
        btnReset.Click += btnReset_Click;
        btnReset.LongClick += btnReset_LongClick;

        //Results
        txtInitialElevation = view.FindViewById<TextView>(Resource.Id.txtInitialElev);
        txtCurrentTargetElev = view.FindViewById<TextView>(Resource.Id.txtCurrentTargetElev);
        txtFinalTargetElev = view.FindViewById<TextView>(Resource.Id.txtFinalTargetElev);
        txtCurrentElevation = view.FindViewById<TextView>(Resource.Id.txtCurrentElev); 
        txtDistanceTravelled = view.FindViewById<TextView>(Resource.Id.txtDistanceTravelled);
        txtNudgeOffset = view.FindViewById<TextView>(Resource.Id.txtNudgeOffset);        
        txtNudgePass = view.FindViewById<TextView>(Resource.Id.txtNudgePass);

        //Targets
        edtTarget = view.FindViewById<EditText>(Resource.Id.edtTarget);
        btnToggleUp = view.FindViewById<ToggleButton>(Resource.Id.toggleUp);
        btnToggleDown = view.FindViewById<ToggleButton>(Resource.Id.toggleDown);
        swtTarget = view.FindViewById<Switch>(Resource.Id.swtTarget);

        rowAutoNudgeControls = view.FindViewById<TableRow>(Resource.Id.rowAutoNudge);        
        rowManNudgeControls = view.FindViewById<TableRow>(Resource.Id.rowManNudgeControls);                
        rowNudgeOffset = view.FindViewById<TableRow>(Resource.Id.rowNudgeOffset);
        rowNudgePass = view.FindViewById<TableRow>(Resource.Id.rowNudgePass);        
        
        autoNudgeControl = view.FindViewById<AutoNudgeGradingControl>(Resource.Id.autoNudgeControl);
        if (autoNudgeControl != null)
        {            
            autoNudgeControl.OnPassChange += (sender, pass) => { NudgeCurrentPass = pass; };
        }

        // Logic for toggle buttons        
        btnToggleUp.Click += (sender, e) =>
        {
            btnToggleUp.Checked = true;
            btnToggleDown.Checked = !btnToggleUp.Checked;
        };
        btnToggleDown.Click += (sender, e) =>
        {
            btnToggleDown.Checked = true;
            btnToggleUp.Checked = !btnToggleDown.Checked;
        };

        swtTarget.CheckedChange += (sender, e) =>
        {
            //Updated text and controls based on input type
            if (e.IsChecked)
            {
                ((Switch)sender).Text = "Grade(%)";
                btnToggleUp.Enabled = btnToggleDown.Enabled = true;
            }
            else
            {
                ((Switch)sender).Text = "Elevation (" + EnumDisplayNameAttribute.GetDisplayName(Distance.DefaultUnits) + ")";
                btnToggleUp.Enabled = btnToggleDown.Enabled = false;
            }
        };

        //----------------------------

        //Controls which are to be initially disabled
        btnDitchToggle.Enabled = false;

        GradingEngine = null;
        NudgeCurrentPass = 1;

        // When the view is recreated during ditching, the stored positions and the stop label are
        // kept.
        if (IsDitching)
        {
            StartPosition = _StartPosition;
            CurrentPosition = _CurrentPosition;

            btnDitchToggle.Text = Resources.GetString(Resource.String.ditch_mode_ditching_stop);
        }

        LoadPreferences();

        return view;
    }

    public override void OnDestroyView()
    {
        // Unsubscribed here to match the subscriptions made in OnCreateView, so a destroyed view
        // no longer saves on crashes.
        AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
        Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
        // The fix, map and device handlers are removed as well, so a recreated view does not add
        // a second set.
        _Nmea.OnNmeaData -= _Nmea_OnNmeaData;
        _INotifiableActivity.PropertyChanged -= _OnActivityPropertyChanged;
        ((IBluetoothable)Activity).OnBlueToothConnected -= _OnBlueToothConnected;
        ((IBluetoothable)Activity).OnBlueToothDisconnected -= OnDeviceDisconnected;
        ((IWifiable)Activity).OnWifiConnected -= _OnWifiConnected;
        ((IWifiable)Activity).OnWifiDisconnected -= OnDeviceDisconnected;

        SaveDitchWork();

        base.OnDestroyView();
    }
    protected void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        this.HandleGlobalException(sender, (Exception)args.ExceptionObject);
    }

    void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
    {
        this.HandleGlobalException(sender, e.Exception);
    }

    /// <summary>
    /// On any unhandled exception the track is saved as final, so a later start opens a new file.
    /// </summary>
    void HandleGlobalException(object sender, Exception e)
    {
        SaveDitchWork();
    }
    #endregion

    #region BUTTON EVENTS

    private void btnLowerGrader_Click(object sender, View.TouchEventArgs e)
    {
        // Touch is used rather than click so the controller gets a lower command on press and a
        // stop command on release, moving only while held.
        if (e.Event.Action == MotionEventActions.Up)
        {
            btnLowerGrader.Pressed = false;

            if (_WifiService != null && EnableCtrlCmds)
            {
                _WifiService.SendCommand(ControllerCommand.MANUAL_GRADER_CONTROL, GraderControlAction.MANUAL_STOP);
            }
        }
        else if (e.Event.Action == MotionEventActions.Down)
        {
            btnLowerGrader.Pressed = true;

            if (_WifiService != null && EnableCtrlCmds)
            {
                _WifiService.SendCommand(ControllerCommand.MANUAL_GRADER_CONTROL, GraderControlAction.MANUAL_LOWER);
            }
        }

    }

    private void btnRaiseGrader_Click(object sender, View.TouchEventArgs e)
    {
        //This trick allow buttons to not have a state, and instead it recognizes if it is pressed or released.
        if (e.Event.Action == MotionEventActions.Up)
        {
            btnRaiseGrader.Pressed = false;
            if (_WifiService != null && EnableCtrlCmds) { _WifiService.SendCommand(ControllerCommand.MANUAL_GRADER_CONTROL, GraderControlAction.MANUAL_STOP); }
        }
        else if (e.Event.Action == MotionEventActions.Down)
        {
            btnRaiseGrader.Pressed = true;
            if (_WifiService != null && EnableCtrlCmds) { _WifiService.SendCommand(ControllerCommand.MANUAL_GRADER_CONTROL, GraderControlAction.MANUAL_RAISE); }
        }

    }

    private void btnReset_Click(object sender, EventArgs e)
    {
        //Reset button becomes Hold button during grading. 
        if (IsDitching) 
        { 
            ToggleDitchingHold(); 
            return;  
        }

        StartPosition = null;
        CurrentPosition = null;

        txtCurrentElevation.Text = txtInitialElevation.Text = "-";
        txtFinalTargetElev.Text = txtCurrentTargetElev.Text = txtDistanceTravelled.Text = "-";

        //Reset elevation bars
        gradingGuidanceControl.UpdateElevationArrows(0);
        NudgeOffset = 0;

        if (autoNudgeControl != null)
        {            
            autoNudgeControl.Reset();
        }                

        if (sender != null) { _Notifier.MakeToast("Press & Hold Reset to Clear all markers", ToastLength.Short, NotificationType.Information); }

    }

    private void btnReset_LongClick(object sender, View.LongClickEventArgs e)
    {
        // Long press is ignored while ditching, since Reset acts as Hold then.
        if (IsDitching == false)
        {
            // A null sender suppresses the hint toast, so a long press clears without advising
            // itself.
            btnReset_Click(null, null);
            _Map.Clear();

            e.Handled = true;

            //Save current ditch work before clearing
            SaveDitchWork();

            Interpolator = null;
            GradingEngine = null;

            if (SlopeGraph != null) { SlopeGraph.Clear(); };
        }
        
    }

    private void btnDitchToggle_Click(object sender, EventArgs e)
    {        
        if (!IsDitching)
        {
            // Preferences are reread at every start, which also resends sensitivity and PID gains
            // to the controller.
            LoadPreferences();

            //Check if we have a target elevation input
            double targetInput = 0;
            if (_Interpolator == null && !Double.TryParse(edtTarget.Text, out targetInput))
            {
                _Notifier.MakeToast("A valid numeric value is required.", ToastLength.Long, NotificationType.Error);
                return;
            }

            if (_Nmea != null)
            {
                //Set start position if not set
                if ((StartPosition == null) || (StartPosition.Value.IsNull)) { StartPosition = _CurrentPosition; }

                //Create new CSV track serializer
                if (_IsNewDitchWork)
                {
                    // The file name carries only minutes, so two works started within the same
                    // minute share a name.
                    _Serializer = TrackSerializerFactory.Create(App.LogFormat, System.IO.Path.Combine(App.LogDirectory, $"Ditch_{DateTime.Now.ToString("dd-MM-yy_HH-mm")}"));
                    _Track = new Track(_Serializer, false);
                    _IsNewDitchWork = false;
                }

                // Grade mode applies only when the switch is both enabled and checked. The same
                // number is passed both as a raw value and as a Distance, and the engine decides
                // which one it uses.
                GradingEngine = GradingEngineFactory.Create((swtTarget.Enabled && swtTarget.Checked), StartPosition.Value, targetInput, btnToggleDown.Checked, (Distance)targetInput, App.MaxCut, _Interpolator);   
                btnDitchToggle.SetText(Resource.String.ditch_mode_ditching_stop);
                IsDitching = true;

                UpdateUserGradeControls(false);
                                
                AllowAutoCommands(true);
                
                _Notifier.MakeToast("Auto Grading Started", ToastLength.Short, NotificationType.Information);
                _Notifier.Speak("Auto Grading Started");
                              
            }
        }
        else
        { 
            // Clearing IsDitching under ditchLock keeps a CalculateDitch call already in progress
            // from sending a TARGET after the STOP below.
            lock (ditchLock)
            {
                IsDitching = false;

                //Send via WIFI command to stop grader. Should only have an effect in either the ABG SyneLia controller or the DIY via Wifi Telemetry Controller
                if (_WifiService != null && EnableCtrlCmds && _DoSendCmd)
                {
                    // STOP goes out twice, one second apart, so the controller still receives it
                    // if the first one is missed. This runs off the UI thread so the button
                    // handler does not wait.
                    Task.Run(async () =>
                    {
                        await _WifiService.SendCommand(ControllerCommand.GRADER_CONTROL, GraderControlAction.STOP);

                        //Add small delay just to make sure it is received
                        await Task.Delay(1000);

                        await _WifiService.SendCommand(ControllerCommand.GRADER_CONTROL, GraderControlAction.STOP);
                    });
                }
            }

            //Save current ditch work to file
            SaveDitchWork(false);

            btnDitchToggle.SetText(Resource.String.ditch_mode_ditching_start);
                       
            UpdateUserGradeControls(true);

            btnReset.Text = "Reset";
            btnReset.Background = Resources.GetDrawable(Resource.Drawable.my_button_primary_selector, null);
            btnReset.Tag = false;

            _Notifier.MakeToast("Auto Grading Stopped", ToastLength.Short, NotificationType.Information);
            _Notifier.Speak("Auto Grading Stopped");
        }
    }

    private void BtnDecDepth_Click(object sender, EventArgs e)
    {
        // The depth buttons only change the offset used by the manual nudge engine. Decrease adds
        // ElevationDelta and Increase subtracts it.
        NudgeOffset += ElevationDelta;
    }

    private void BtnIncDepth_Click(object sender, EventArgs e)
    {
        NudgeOffset -= ElevationDelta;
    }
    #endregion

    #region DITCHING

    private void _Nmea_OnNmeaData(object source, NmeaEventArgs e)
    {
        lock (nmeaLock)
        {
            // Without a fix, or without RTK when RTK is required, ditching is put on hold rather
            // than stopped. It is only toggled when not already on hold, so repeated bad fixes do
            // not flip it back to released.
            if (e.GpsData == null || (App.OnlyRtkFix && e.GpsData.FixQuality != FIXQUALITY.FIX_RTK.ToString()))
            {
                //Grading engine might need to resume heights or be paused until RTK is back. Allow toggling normally.
                if (IsDitching && !IsDitchingOnHold()) { Activity.RunOnUiThread(() => { ToggleDitchingHold(); }); }
                return;
            }

            //Since we are ditching, calculate
            _CurrentPosition = e.GpsData.Position;

            if (IsDitching)
            {                
               CalculateDitch();
            }

            if (!btnDitchToggle.Enabled)
            {
                //In case we disabled previously after receiving invalid GPS status
                Activity.RunOnUiThread(() => { btnDitchToggle.Enabled = true; });
            }

        }
    }

    private void CalculateDitch()
    {
      
        Distance finalTargetElev = 0;
        Distance currTargetElev = 0;

        // The target text is locked while ditching, so this parse matches the one done at start.
        // An implemented design needs no target, so only without one is the fix skipped.
        if (!Double.TryParse(edtTarget.Text, out double targetInput) && _Interpolator == null) return; //We should have this since ditching started

        try
        {
            //Check distance and start position
            Distance distanceTravelled = GeoUtils.GetDistance(_StartPosition, _CurrentPosition);

            // Only the two nudge engine types are fed the position here. Any other engine still
            // reports its targets below without a Process call.
            if (GradingEngine is ManualNudgeGradingEngine)
            {
                (GradingEngine as ManualNudgeGradingEngine).Process(_CurrentPosition, NudgeOffset);
                
            }
            else if (GradingEngine is AutoNudgeGradingEngine) {
                (GradingEngine as AutoNudgeGradingEngine).Process(_CurrentPosition, NudgeCurrentPass);
            }

            finalTargetElev = GradingEngine.FinalTargetElevation;
            currTargetElev = GradingEngine.CurrentTargetElevation;

            //Update slope graph too
            if (SlopeGraph != null && SlopeGraph.IsInit) { Task.Run(() => { return SlopeGraph.UpdateMarker(_CurrentPosition); }); }

            // With no previous drawn point, the first fix is always drawn.
            bool isOffsetReached = true;
            //Check if we travelled farther than current map offset only when we will draw in map            
            if (!_PreviousPosition.IsNull)
            {
                Distance distanceFromPrevious = GeoUtils.GetDistance(_PreviousPosition, _CurrentPosition);

                //New location is farther than offset in interval
                if (distanceFromPrevious >= _MapOffset) { isOffsetReached = true; } else { isOffsetReached = false; }
            }

            // Positive means the target is above the current altitude. For example, a target of
            // 99.5 ft at an altitude of 100 ft gives -6 in, which is three arrows at 2 in per
            // arrow.
            Distance diffElev = (currTargetElev - _CurrentPosition.Altitude).Convert(App.MinorUnit);
                       
            // Control updates are posted to the main synchronization context because NMEA data
            // arrives on the NMEA event's thread.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                //Update Arrows based on elevation diff                
                gradingGuidanceControl.UpdateElevationArrows(diffElev);

                //Calculate differences from target final, current target, current
                txtCurrentElevation.Text = _CurrentPosition.Altitude.ToString();
                txtInitialElevation.Text = _StartPosition.Altitude.ToString();
                txtCurrentTargetElev.Text = currTargetElev.ToString();
                txtFinalTargetElev.Text = finalTargetElev.ToString();
                txtDistanceTravelled.Text = distanceTravelled.ToString();

                //Play beep on Main Thread if surpassed Inc Pass bar.
                if (_BeepOnBar)
                {
                    // Beeps while within one arrow of the target. With 2 in per arrow, -1.5 in
                    // beeps and -2 in does not.
                    if (diffElev.Absolute() < UnitPerArrow) { _MediaPlayer.Start(Resource.Raw.beep_ok); }
                }

                if (DoDrawOnMap && isOffsetReached)
                {
                    System.Drawing.Color c = _GradingEngine.GetElevationColorBand(_CurrentPosition.Altitude, UnitPerArrow);

                    _Map.DrawTrack(_CurrentPosition, c.ToAndroid());
                    
                    // _PreviousPosition only advances when a point is drawn. Spacing is therefore
                    // measured from the last drawn point, not from the last fix.
                    _PreviousPosition = _CurrentPosition;
                };

            }, null);

            //Send via WIFI the target elevation for ABG Firmware or count bumps from set elevation for Mini Controller
            if (_WifiService != null && EnableCtrlCmds)
            {
                // Shares ditchLock with the stop path and the hold path. Once IsDitching or
                // _DoSendCmd has been cleared under the lock, no further TARGET can follow the
                // STOP.
                lock (ditchLock)
                {
                    if (IsDitching && _DoSendCmd)
                    {
                        //send target height values, but we need to account for the blade height prefs specified by user
                        double targetInches = (currTargetElev + GpsHeight).ConvertTo(DistanceUnits.Inches);
                        // Sends TARGET only when the value changes, so a steady target produces no
                        // traffic. AllowAutoCommands(true) zeroes _lastTargetElev so that the
                        // first fix after a hold always resends, even if the target is unchanged.
                        if (targetInches != _lastTargetElev)
                        {
                            _WifiService.SendCommand(ControllerCommand.GRADER_CONTROL, GraderControlAction.TARGET, targetInches);
                            _lastTargetElev = targetInches;
                        }
                    }
                }//lock                
            }

            //Save track
            if (_Track != null)
            {                
                // Track points are kept at least _MapOffset apart, measured from the last stored
                // point. The first point is always stored.
                if (_Track.Points.Count == 0 || (_Track.Points.Count > 0 && (GeoUtils.GetDistance(_Track.Points.Last().Position, _CurrentPosition) > _MapOffset)))
                {
                    // Records the typed target input, not the computed current target.
                    _Track.Points.Add(new TrackPoint(_CurrentPosition, Convert.ToDouble(_Nmea.Data.Speed, CultureInfo.InvariantCulture), targetInput));

                    //Feedback in case user wants
                    if (App.AlertOnLog)
                    {
                        _MediaPlayer.Start(Resource.Raw.beep_log);
                    }
                }
            }//track
        }
        catch (Exception e)
        {
            Android.Util.Log.Debug(App.Tag, e.Message);
        }
    }

    //Allows to stop sending commands, but keep calculating and showing map drawing....    
    private void AllowAutoCommands(bool enable)
    {
        // Hold stops only controller commands; calculation, display, map drawing and track logging
        // continue.
        if (!enable)
        {            
            if (_DoSendCmd)
            {
                lock (ditchLock)
                {
                    _DoSendCmd = false;

                    //Send Stop, GPS could hit trigger threshold while holding
                    if (_WifiService != null && EnableCtrlCmds)
                    {
                        _WifiService.SendCommand(ControllerCommand.GRADER_CONTROL, GraderControlAction.STOP);
                    }
                }
                _Notifier.MakeToast("Disabling commands to Hardware Controller", ToastLength.Short, NotificationType.Warning);
            }

            btnReset.Text = "Release";
            btnReset.Background = Resources.GetDrawable(Resource.Drawable.my_button_hold_selector, null);
        } else
        {
            if (!_DoSendCmd) { _Notifier.MakeToast("Enabling commands to Hardware Controller", ToastLength.Short, NotificationType.Information); }

            // Zero is used as the "nothing sent yet" value. Any real target different from it goes
            // out on the next fix after resuming.
            _lastTargetElev = 0; //Reset sent height in case it hasn't changed and just resuming from hold to avoid skipping it so that the SyneLia Controller also resumes action
            _DoSendCmd = true;

            btnReset.Text = "Hold";
            btnReset.Background = Resources.GetDrawable(Resource.Drawable.my_button_primary_selector, null);
        }
    }

    private async Task OnDeviceConnected(object sender, EventArgs e)
    {
        // Any connection re-enables start. Raise and lower are enabled only if a controller
        // service exists.
        btnDitchToggle.Enabled = true; //Return to normal if we stopped getting data from device

        //Check if this type of connection has controller service, enable buttons for sending commands if needed. aka: raise, lower grader, initialize controller...
        if (((IWifiable)Activity).Service != null)
        {
            _WifiService = ((IWifiable)Activity).Service;
            btnRaiseGrader.Enabled = true;
            btnLowerGrader.Enabled = true;

            //Perform basic initialization between nodes
            await UpdateControllerSensitivity();

            //Add delay to sequence commands...
            await Task.Delay(300);

            await UpdatePidGains();
        }
    }

    private void OnDeviceDisconnected(object sender, EventArgs e)
    {
        if (IsDitching)
        {
            // A disconnect while ditching runs the normal stop path, which sends STOP and saves
            // without finalising.
            btnDitchToggle_Click(null, e);
        }

        btnDitchToggle.Enabled = false;
        btnRaiseGrader.Enabled = false;
        btnLowerGrader.Enabled = false;
    }

    private async Task UpdateControllerSensitivity()
    {
        //Update Controller with init parameters of raise\lower sensitivity and also Auto Preset Range
        if (_WifiService != null && EnableCtrlCmds) 
        {     
            await _WifiService.SendCommand(ControllerCommand.UPDATE_RAISE_SENSITIVITY, CrsRaise);
            await _WifiService.SendCommand(ControllerCommand.UPDATE_LOWER_SENSITIVITY, CrsLower);
            System.Console.WriteLine("Raise Sensitivity:" + CrsRaise.ToString());
            System.Console.WriteLine("Lower Sensitivity:" + CrsLower.ToString());

            await _WifiService.SendCommand(ControllerCommand.SET_AUTO_PRESETS, AutoPresetMin, AutoPresetMax);
            System.Console.WriteLine("Set AutoPresets Tables: Min:" + AutoPresetMin.ToString() + ", Max:" + AutoPresetMax.ToString());
        }
    }

    private async Task UpdatePidGains()
    {
        // PID gains go only to the SyneLia controller and ignore EnableCtrlCmds, unlike the
        // sensitivity commands.
        if (_WifiService != null && App.UseSyneLiaController)
        {
            await _WifiService.SendCommand(ControllerCommand.SET_PID_GAINS, _PidKp, _PidKi, _PidKd);
            System.Console.WriteLine("Update PID gains: {0},{1},{2}", _PidKp, _PidKi, _PidKd);
        }
    }

    private void SaveDitchWork(bool isFinal = true)
    {
        //Save and Stop current ditch working serializing current positions
        if ((_Serializer != null) && (_Track != null))
        {
            // Fixes add track points under this lock, so none is added while the track is written.
            lock (nmeaLock)
            {
                _Serializer.Serialize(_Track);
            }
        }

        //Define if current work can be serialized to a new file once more
        _IsNewDitchWork = isFinal;
    }

    #endregion

    #region DEBUG
    private void TestDisplay()
    {
        Distance diffElev = "6ft";

        Distance finalTargetElev = "6000ft";
        Distance currTargetElev = "4000ft";
        Distance distance = "1000ft";
        _StartPosition.Altitude = _CurrentPosition.Altitude = "1000ft";

        //Update Arrows based on elevation diff                
        gradingGuidanceControl.UpdateElevationArrows(diffElev);

        //Calculate differences from target final, current target, current
        txtCurrentElevation.Text = _CurrentPosition.Altitude.ToString();
        txtInitialElevation.Text = _StartPosition.Altitude.ToString();
        txtCurrentTargetElev.Text = currTargetElev.ToString();
        txtFinalTargetElev.Text = finalTargetElev.ToString();
        txtDistanceTravelled.Text = distance.ToString();
    }
    #endregion

    #region UI
    private void UpdateUserGradeControls(bool enable)
    {
        edtTarget.Enabled = enable;       
        swtTarget.Enabled = btnToggleUp.Enabled = btnToggleDown.Enabled = edtTarget.Enabled; //Toggles depend on text box
    }

    private void UpdateNudgeGradeControls(bool showAuto, bool showManual)
    {
        // The auto and manual nudge rows are mutually exclusive, and both shown is rejected.
        if ((showAuto & showManual)) { throw new InvalidOperationException("Both Auto and Manual nudge grade controls cannot be shown together"); }

        rowNudgePass.Visibility = rowAutoNudgeControls.Visibility = showAuto ? ViewStates.Visible : ViewStates.Gone;
        rowNudgeOffset.Visibility = rowManNudgeControls.Visibility = showManual ? ViewStates.Visible : ViewStates.Gone;
    }

    private void ToggleDitchingHold()
    {
        bool isOnHold = IsDitchingOnHold();

        if (!isOnHold) //If false then: it will be ON Hold, we disabled or re-enable
        {
            //Disable communication to controller, plotting sensor measurements are set in the calculate method to at least be able to register grader depth displacement from arrow clicking
            AllowAutoCommands(false);
        }
        else //No auto commands, and it was on hold, re-enable
        {            
            AllowAutoCommands(true);          
        }

        // The button's Tag stores the hold state. A null Tag counts as not on hold.
        btnReset.Tag = !isOnHold;
    }

    private bool IsDitchingOnHold()
    {
        if (btnReset.Tag == null) { return false; } //false if null

        return (bool)btnReset.Tag;
    }

    #endregion

    #region ABG INTERFACE
    public void GradingTabActivated()
    {
        gradingGuidanceControl.LoadArrowsUnits();
    }

    #endregion

    #region SURVEY INTEGRATION

    public void ImplementSurvey(IInterpolator<Distance> interpolator)
    {
        //Set interpolator for guidance grading, disable target textbox and toggle up & down buttons
        Interpolator = interpolator;

        _Notifier.MakeToast("Implementing Survey...", ToastLength.Short, NotificationType.Information);
    }

    #endregion

    #region REFERENCES    

    private GradingGuidanceControl gradingGuidanceControl;
    private Button btnDitchToggle;
    private Button btnReset;
    private TextView txtInitialElevation;
    private TextView txtCurrentTargetElev;
    private TextView txtFinalTargetElev;
    private TextView txtCurrentElevation;
    private TextView txtDistanceTravelled;
    private EditText edtTarget;
    private Button btnNIncDepth;
    private Button btnNDecDepth;
    private Button btnRaiseGrader;
    private Button btnLowerGrader;
    private ToggleButton btnToggleUp;
    private ToggleButton btnToggleDown;
    private TextView txtNudgeOffset;    
    private TextView txtNudgePass;    
    private TableRow rowManNudgeControls;
    private TableRow rowAutoNudgeControls;    
    private TableRow rowNudgeOffset;
    private TableRow rowNudgePass;
    private AutoNudgeGradingControl autoNudgeControl;    
    private Switch swtTarget;
    #endregion


 }
}
