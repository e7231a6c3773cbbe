/*
 * Runs a slope survey from incoming NMEA fixes. Each accepted fix is lowered by the blade height
 * and becomes the current position. While a survey runs, that position also becomes the end point,
 * refreshes the distance, gradient and elevation readouts, and is added to the terrain points used
 * by the SmartFitFragment2 dialog. Track points are logged, with a map marker, once they are far
 * enough apart. A positive dialog result enables handing an interpolated proposed track to the
 * activity's ISlopeHandler. The track is written on stop, on long reset, when the view is
 * destroyed and on unhandled exceptions.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using SelleTia;
using SelleTia.Interpolation;
using SelleTia.Serialization;
using Android.OS;
using Android.App;
using System.Globalization;

namespace CaltaNo
{
    using Android.Preferences;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class SurveyModeFragment : Fragment, IPreference, IDialogListener
    {
        #region Fields

        private Nmea? _Nmea;
        private Coordinates _StartPosition;
        private Coordinates _EndPosition;
        /// <summary>
        /// The latest accepted fix, already lowered by the blade height; start and end points are
        /// copied from it.
        /// </summary>
        private Coordinates _CurrentPosition;
        private bool _IsSurveying = false;
        /// <summary>
        /// Held only while a fix is filtered and posted; the posted update runs later on the UI
        /// thread, outside the lock.
        /// </summary>
        private object thisLock = new object();
        private bool _IsMobileLayout;

        /// <summary>
        /// True until a survey starts. SaveWork sets it back only for a final save, so stop
        /// followed by start keeps the same Track and serializer.
        /// </summary>
        private bool _IsNewSurvey = true;
        private IMap? _Map;
        private INotifyPropertyChanged? _INotifiableActivity;
        // The handlers given to the activity in OnCreateView, kept so OnDestroyView can remove them.
        private PropertyChangedEventHandler? _OnActivityPropertyChanged;
        private EventHandler? _OnBlueToothConnected;
        private EventHandler? _OnBlueToothDisconnected;
        private Button? btnToggle;
        private Button? btnReset;
        private Button? btnSmartSlope;
        private Button? btnImplementSlope;
        private TextView? txtElevationChange;
        private TextView? txtGradient;
        private TextView? txtDistance;
        private TextView? txtInitialElevation;
        private TextView? txtCurrentElevation;
        private TextView? txtAvgGroundElevation;
        /// <summary>
        /// Minimum spacing between logged track points, loaded from App.MapMarkerInterval.
        /// </summary>
        private Distance MapMarkerOffset = (Distance)0d;
        private SmartFitFragment2 _SmartFitFrag;
        /// <summary>
        /// Subtracted from every accepted fix's altitude; its value comes from the
        /// pref_SlopeBladeHeight preference, in App.MinorUnit.
        /// </summary>
        private Distance _BladeHeight;
        private ISlopeHandler _SlopeHandler;
        private ITrackSerializer _Serializer;
        private Track _Track;
        private MediaPlayerHelper _MediaPlayer;
        #endregion Fields


        public bool IsInProgress => _IsSurveying;

        /// <summary>
        /// The setter disables the smart slope button while a survey runs and enables it again when
        /// the survey stops.
        /// </summary>
        public bool IsSurveying
        {
            get { return _IsSurveying; }
            set
            {
                _IsSurveying = value;

                if(btnSmartSlope != null)
                    btnSmartSlope.Enabled = !_IsSurveying;
            }
        }

        public Coordinates? StartPosition
        {
            get => _StartPosition;
            set
            {
                // A non-null value also writes its altitude to the initial-elevation label, so
                // this needs the views from OnCreateView; null empties the stored position.
                if (value != null)
                {
                    _StartPosition = (Coordinates)value;
                    txtInitialElevation!.Text = _StartPosition.Altitude.ToString();
                }
                else
                    _StartPosition.Empty();
            }
        }

        public Coordinates? EndPosition
        {
            get => _EndPosition;
            set
            {
                if (value != null)
                {
                    _EndPosition = (Coordinates)value;
                }
                else
                    _EndPosition.Empty();
            }
        }
        public SurveyModeFragment() : base()
        {
            _BladeHeight = default;
            _SmartFitFrag = new SmartFitFragment2();
          
        }


        public void LoadPreferences()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            // The preference is a string parsed with the current culture; a value that is not a
            // number throws here.
            _BladeHeight.Value = Convert.ToDouble(prefs.GetString("pref_SlopeBladeHeight",
                    Resources.GetString(Resource.String.pref_SlopeBladeHeight_DefValue)));
            _BladeHeight.Units = App.MinorUnit;
            MapMarkerOffset = App.MapMarkerInterval;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var savedView = inflater.Inflate(Resource.Layout.SurveyModeFragment,
                    container, false);

            // Unhandled managed and Java-side exceptions both lead to SaveWork, so a crash still
            // writes the current track; both handlers are removed in OnDestroyView.
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            var config = Resources.Configuration;

            // Example: a smallest width of 411dp gives true, and 800dp gives false.
            _IsMobileLayout = config.SmallestScreenWidthDp < 600;

            // The hosting activity must implement INmeaable and IBluetoothable; these casts fail
            // otherwise. Without IMappable, as in TestActivity, nothing is drawn on a map.
            _Nmea = (this.Activity as INmeaable)!.Nmea;
            _Nmea.OnNmeaData += _Nmea_OnNmeaData;

           
            _Map = (Activity as IMappable)?.Map;
            _INotifiableActivity = Activity as INotifyPropertyChanged;
            if (_INotifiableActivity is not null)
            {
                // Re-reads the map whenever the activity reports that its Map property changed, so
                // markers and tracks go to the current map.
                _INotifiableActivity.PropertyChanged += _OnActivityPropertyChanged = (sender, e) =>
                {
                    if (e.PropertyName == nameof(IMappable.Map))
                    {
                        _Map = (Activity as IMappable)?.Map;
                    }
                };
            }

            var bt = (IBluetoothable)Activity;
            // Connecting enables the toggle. Disconnecting first stops a running survey, which
            // also saves it, and then disables the toggle.
            bt.OnBlueToothConnected += _OnBlueToothConnected = (sender, e) => btnToggle!.Enabled = true;
            bt.OnBlueToothDisconnected += _OnBlueToothDisconnected = (sender, e) => {
                if (_IsSurveying)
                    OnBtnToggleClick(null, e);
                btnToggle!.Enabled = false;
            };

            btnToggle = savedView.FindViewById<Button>(Resource.Id.btnToggle);

            btnToggle!.Click += OnBtnToggleClick;
            btnReset = savedView.FindViewById<Button>(Resource.Id.btnReset);
            btnReset!.Click += OnBtnResetClick;
            btnReset!.LongClick += BtnReset_LongClick;


            btnSmartSlope = savedView.FindViewById<Button>(Resource.Id.btnSmartSlope);
            btnSmartSlope!.Click += onBtnSmartSlope;
            // Stays disabled until SetSurvey supplies points or a survey is stopped.
            btnSmartSlope!.Enabled = false;

            btnImplementSlope = savedView.FindViewById<Button>(Resource.Id.btnImplementSlope);
            btnImplementSlope!.Click += onBtnImplementSlope;
            // Stays disabled until the smart slope dialog returns a non-empty proposed track.
            btnImplementSlope!.Enabled = false;

            
                txtGradient = savedView.FindViewById<TextView>(Resource.Id.txtGradient);
                txtDistance = savedView.FindViewById<TextView>(Resource.Id.txtDistance);
                txtElevationChange = savedView.FindViewById<TextView>(Resource.Id.txtElevationChange);
                txtInitialElevation = savedView.FindViewById<TextView>(Resource.Id.txtInitialElevation);
                txtCurrentElevation = savedView.FindViewById<TextView>(Resource.Id.txtFinalElevation);
                txtAvgGroundElevation = savedView.FindViewById<TextView>(Resource.Id.txtAvgElevation);
            LoadPreferences();
            // Off until a fix arrives or Bluetooth connects.
            btnToggle!.Enabled = false;
            // When the view is recreated mid-survey, reassigning the stored positions refills the
            // initial-elevation label, and the toggle shows the stop text.
            if (_IsSurveying)
            {
                StartPosition = _StartPosition;
                EndPosition = _EndPosition;
                btnToggle.Text = Resources.GetString(Resource.String.StopSurvey);
            }
            
           
            _MediaPlayer = new MediaPlayerHelper(this.Activity);
            return savedView;
        }


        public override void OnDestroyView()
        {
            AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            // The fix, map and Bluetooth handlers are removed as well, so a recreated view does
            // not add a second set.
            _Nmea!.OnNmeaData -= _Nmea_OnNmeaData;
            if (_INotifiableActivity is not null)
                _INotifiableActivity.PropertyChanged -= _OnActivityPropertyChanged;
            ((IBluetoothable)Activity).OnBlueToothConnected -= _OnBlueToothConnected;
            ((IBluetoothable)Activity).OnBlueToothDisconnected -= _OnBlueToothDisconnected;
            // Saved with final = true, so the next start creates a new track file.
            SaveWork();
            base.OnDestroyView();
        }

        protected void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            HandleGlobalException(sender, (Exception)args.ExceptionObject);
        }
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            HandleGlobalException(sender, e.Exception);
        }

        /// <summary>
        /// Only writes the track with final = true; nothing else is done with the exception.
        /// </summary>
        private void HandleGlobalException(object sender, Exception e)
        {
            SaveWork();
        }


        private void _Nmea_OnNmeaData(object source, NmeaEventArgs e)
        {
            lock (thisLock)
            {
                // Because && binds tighter than ||, fixes without GPS data are always dropped.
                // When App.OnlyRtkFix is set, any fix whose FixQuality text differs from RTKFixed
                // is dropped too.
                if (e.GpsData == null || App.OnlyRtkFix && e.GpsData.FixQuality != FIXQUALITY.RTKFixed.ToString())
                    return;

                Activity.RunOnUiThread(() =>
                {
                    _CurrentPosition = e.GpsData.Position;
                    // Example: a fix at 102.40 m with a 0.30 m blade height is used as 102.10 m.
                    _CurrentPosition.Altitude -= _BladeHeight;
                    if (_IsSurveying)
                    {
                        // While surveying, every accepted fix moves the end point, recomputes the
                        // readouts and grows the terrain point list.
                        EndPosition = _CurrentPosition;
                        CalculateSurvey();
                        _SmartFitFrag.TerrainPoints.Add(_CurrentPosition);
                    }
                    if (!btnToggle!.Enabled)
                           btnToggle.Enabled = true;
                });
            }
        }
        #region Button Events

        private void OnBtnToggleClick(object? sender, EventArgs e)
        {
            // Stop: the end is fixed at the last accepted position and the readouts are computed
            // once more. SaveWork(false) then writes the track but keeps it as the current survey,
            // so a later start appends to it.
            if (IsSurveying) //STOP
            {
                if (this._Nmea != null)
                {
                    
                    EndPosition = _CurrentPosition;
                    btnToggle!.SetText(Resource.String.objStartSurvey);                   
                    IsSurveying = false;                   
                    CalculateSurvey();
                    SaveWork(false);
                }
            }
            else//START 
            {
                if (this._Nmea != null)
                {
                    StartPosition = _CurrentPosition;

                    // A serializer and Track are created only for a new survey, named Survey_ plus
                    // the local day-month-year_hour-minute in App.LogDirectory.
                    if (_IsNewSurvey)
                    {
                        this._Serializer = TrackSerializerFactory.Create(App.LogFormat, Path.Combine(App.LogDirectory, "Survey_" + DateTime.Now.ToString("dd-MM-yy_HH-mm")));
                        this._Track = new Track(this._Serializer, false);
                        _IsNewSurvey = false;                       
                    }


                    btnToggle!.SetText(Resource.String.StopSurvey);
                    IsSurveying = true;

                    return;
                }
                // Reached only when there is no NMEA source; the start position is then cleared.
                StartPosition = null;
                return;
            }
            
        }

      

        private void OnBtnResetClick(object? sender, EventArgs e)
        {
            // A running survey is stopped and saved first. Then positions, readouts and collected
            // terrain points are cleared, and both slope buttons are disabled; the Track and
            // serializer are kept.
            if (_IsSurveying)
                OnBtnToggleClick(btnReset, e);
            StartPosition = EndPosition = null;
            txtAvgGroundElevation!.Text = txtGradient!.Text = txtDistance!.Text = txtElevationChange!.Text = txtInitialElevation!.Text = txtCurrentElevation!.Text = "-";
            _SmartFitFrag.TerrainPoints.Clear();           
            btnSmartSlope!.Enabled = false;
            btnImplementSlope!.Enabled = false;
        }

        private void BtnReset_LongClick(object? sender, View.LongClickEventArgs e)
        {
            // A normal reset, followed by clearing the map, a final save so the next start opens a
            // new file, and clearing the graphed slope. The slope handler is null until implement
            // has been pressed, hence the null check.
            OnBtnResetClick(sender, null);
            _Map?.Clear();
            SaveWork();
            _SlopeHandler?.ClearGraphSlope();
        }

        private void onBtnSmartSlope(object? Sender, EventArgs e)
        {   
                // This fragment is set as the dialog's target and implements IDialogListener,
                // whose callbacks follow below.
                _SmartFitFrag!.SetTargetFragment(this, 0);
                _SmartFitFrag.Show(FragmentManager!, "SmartSlope");
        }

       
        private void onBtnImplementSlope(object? Sender, EventArgs e)
        {
            List<Coordinates> proposedTrack = _SmartFitFrag.ProposedTrack.Select(p => new Coordinates(p.Latitude, p.Longitude, p.Altitude)).ToList(); //deep copy of the proposed track
            // The hosting activity must implement ISlopeHandler, or the calls below fail.
            _SlopeHandler = (this.Activity as ISlopeHandler);
            // With auto-nudge on, the implementation waits for a choice in a dialog, but the slope
            // is graphed at once in both cases.
            if (App.IsAutoNudgeEnabled)
                PromptForNudgeMode(proposedTrack);
            else
                _SlopeHandler!.ImplementSlope(new LinearInterpolation(proposedTrack, (Distance)"1m"));
            _SlopeHandler!.GraphSlope(_SmartFitFrag.ProposedProfile, proposedTrack, _SmartFitFrag.TerrainProfile);
        }

        private void PromptForNudgeMode(List<Coordinates> proposedTrack)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity!);
            builder.SetTitle("Action needed!");
            builder.SetMessage("How would like to implement the solution?");
            // Cancel closes the dialog without implementing anything; the graph drawn earlier
            // stays.
            builder.SetNeutralButton("Cancel", (a, b) => { });
            builder.SetPositiveButton("Manual-Nudge", (a, b) => { _SlopeHandler!.ImplementSlope(new LinearInterpolation(proposedTrack, (Distance)"1m")); });
            builder.SetNegativeButton("Auto-Nudge", (a, b) =>
            {
                // Pairs each terrain point with the proposed altitude at the same index. Zip stops
                // at the shorter list, so 120 terrain points and 100 proposed points give 100
                // weighted points.
                var weightedTrack = _SmartFitFrag.TerrainPoints.Zip(_SmartFitFrag.ProposedTrack, (t, p) => new WeightedCoordinates<Distance>(new Coordinates(t.Latitude, t.Longitude, t.Altitude), p.Altitude)).ToList();
                _SlopeHandler!.ImplementSlope(new MultiWeightLinearInterpolation(weightedTrack, (Distance)"1m"));
            });
            builder.Show();
        }

        #endregion Button Events

        private void CalculateSurvey()
        {
            
            // Straight-line distance and gradient between start and end.
            Distance distance = GeoUtils.GetDistance(_StartPosition, _EndPosition);
            double gradient = GeoUtils.CalculateGradient(_StartPosition.Altitude, _EndPosition.Altitude, distance);

            if (_SmartFitFrag.TerrainPoints.Count > 0)
                txtAvgGroundElevation!.Text = ((Distance)_SmartFitFrag.TerrainPoints.Select(p => p.Altitude.ConvertTo(Distance.DefaultUnits)).Average()).ToString();

            txtCurrentElevation!.Text = _EndPosition.Altitude.ToString();
            txtElevationChange!.Text = (_EndPosition.Altitude - _StartPosition.Altitude).ToString();
            txtDistance!.Text = distance.ToString();
            txtGradient!.Text = gradient.ToString("0.000");
            
            // A point is logged and marked when the track is empty or the current position lies
            // strictly farther than MapMarkerOffset from the last logged point. With a 5 m offset
            // and fixes 3 m apart, every second fix is logged, and a point exactly 5 m away is
            // not.
            if (_Track is not null && (_Track!.Points!.Count == 0 || (_Track!.Points!.Count > 0 && GeoUtils.GetDistance(_Track.Points!.Last().Position, _CurrentPosition) > this.MapMarkerOffset)))
            {              
                _Map?.DrawMarker("Elevation" + _CurrentPosition.Altitude.ToString(), "", _CurrentPosition, 0.0f, Resource.Drawable.redCone);                
                // Speed from the latest NMEA data is parsed with the invariant culture.
                _Track!.Points!.Add(new TrackPoint(_CurrentPosition, Convert.ToDouble(_Nmea!.Data!.Speed, CultureInfo.InvariantCulture), gradient));
                if (App.AlertOnLog)
                    _MediaPlayer.Start(Resource.Raw.cow);
            }

            }
           

        /// <summary>
        /// A non-empty proposed track is drawn in a random color and enables the implement button;
        /// any other dialog result disables it.
        /// </summary>
        public void onDialogPositiveClick(DialogFragment dialog)
        {
            if (dialog is SmartFitFragment2 sf && sf.ProposedTrack != null && sf.ProposedTrack.Count > 0)
            {
                _Map?.DrawTrack(sf.ProposedTrack, Utility.GetRandomColor(150));
                btnImplementSlope!.Enabled = true;               
            }
            else
                btnImplementSlope!.Enabled = false;
        }

        public void onDialogNegativeClick(DialogFragment dialog)
        {
           
        }

        public void SetSurvey(List<Coordinates> points)
        {
            // Replaces the terrain points and enables smart slope; the view from OnCreateView must
            // exist.
            _SmartFitFrag!.TerrainPoints = points;
            btnSmartSlope!.Enabled = true;
        }

        /// <summary>
        /// Writes the whole track once a survey has created one. With final = true the next start
        /// creates a new track; with false the current one stays in use.
        /// </summary>
        private void SaveWork(bool final = true)
        {
            if (_Serializer is not null && _Track!=null)
            {
                _Serializer.Serialize(_Track);
            }
            _IsNewSurvey = final;
        }

    }
    /// <summary>
    /// A minimal host that supplies an Nmea instance and Bluetooth events but never raises those
    /// events, so the survey toggle is enabled only by incoming fixes.
    /// </summary>
    [Activity(Label = "TestActivity")]
    public class TestActivity : Activity, INmeaable, IBluetoothable
    {
        private Nmea _Nmea;
        private ViewSwitcher? _ViewSwticher;
        private List<Coordinates> _GradePositions;
        protected override void OnCreate(Bundle? bundle)
        {
            base.OnCreate(bundle);
            _Nmea = new Nmea(true, 5000);
            _GradePositions = new List<Coordinates>();
            SetContentView(Resource.Layout.TestActivityLayout);
            _ViewSwticher = FindViewById<ViewSwitcher>(Resource.Id.ViewSwitcher);

            var btnNext = FindViewById<Button>(Resource.Id.btnNext);
            var btnPrev = FindViewById<Button>(Resource.Id.btnPrev);
            btnNext!.Click += (sender, e) => {
                _ViewSwticher!.DisplayedChild = 1;
                // Selected flips on each press and the other button takes the opposite state, so
                // pressing Next twice leaves Prev selected while the second child is shown.
                btnNext.Selected = !btnNext.Selected;
                btnPrev!.Selected = !btnNext.Selected;
            };
            btnPrev!.Click += (sender, e) => {
                _ViewSwticher!.DisplayedChild = 0;
                btnPrev.Selected = !btnPrev.Selected;
                btnNext.Selected = !btnPrev.Selected;
            };
            
        }

        public Nmea Nmea => _Nmea;

        public List<Coordinates> GradePositions => _GradePositions;

        public bool IsGradingInProcess => false;
        public event EventHandler? OnBlueToothConnected;
        public event EventHandler? OnBlueToothDisconnected;
    }
}
