/*
 * Dialog that works out a height calibration factor: the GPS elevation (fix altitude plus antenna
 * height) minus a survey elevation. The host Activity supplies the NMEA source and gets the result
 * through IDialogListener when Set is pressed. The caller must assign Interpolator before the view
 * is created, because the controls are enabled only if it is set. In automatic mode each NMEA fix
 * asks the interpolator for the survey elevation at that position. With the manual switch on, the
 * typed value is used instead, through TextChanged.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SelleTia;
using SelleTia.Interpolation;

namespace CaltaNo.Fragments
{
    public class AutoHeightCalibrationFragment : DialogFragment
    {
        TextView lblCurrentElevation;
        EditText txtSurveyElevation;
        TextView lblCalibrationFactor;
        Button btnSet;
        Switch swtManual;
        Nmea _nmea;

        /// <summary>
        /// Last GPS elevation. The NMEA handler writes it, and UpdateCalibration reads it when the
        /// user types a survey elevation.
        /// </summary>
        Distance _currentElevation;

        public IInterpolator<Distance> Interpolator { get; set; }
        /// <summary>
        /// Read by the listener after Set. It holds the latest currentElevation minus
        /// surveyElevation.
        /// </summary>
        public Distance CalibrationFactor { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.CalibrateHeightLayout, container, false);
            btnSet = view.FindViewById<Button>(Resource.Id.btnSet);
            btnSet.Click += btnSet_Click;
            lblCurrentElevation = view.FindViewById<TextView>(Resource.Id.lblCurrentElevation);
            lblCalibrationFactor = view.FindViewById<TextView>(Resource.Id.lblCalibrationFactor);
            txtSurveyElevation = view.FindViewById<EditText>(Resource.Id.txtSurveyElevation);
            txtSurveyElevation.TextChanged += TxtSurveyElevation_TextChanged;
            swtManual = view.FindViewById<Switch>(Resource.Id.swtManual);
            swtManual.CheckedChange += SwtManual_CheckedChange;
            // Assigning the text raises TextChanged, which is already attached, so
            // UpdateCalibration runs against a survey elevation of 0. lblCalibrationFactor must be
            // looked up before this line.
            txtSurveyElevation.Text = new Distance(0).ToString();
            lblCurrentElevation.Text = _currentElevation.ToString();
            // The host Activity must implement INmeaable, because the subscription in OnResume
            // uses this reference.
            _nmea = (Activity as INmeaable).Nmea;
            Dialog.SetTitle("Auto Height Calibration");
            btnSet.Enabled = swtManual.Enabled = Interpolator != null;
            // The survey field starts read-only and becomes editable only when the manual switch
            // is turned on.
            txtSurveyElevation.Enabled = false;
            if (Interpolator == null)
            {
                App.Notifier.MakeToast("Calibration is available after 'Implement Survey' is selected", ToastLength.Long, NotificationType.Information);
            }
            return view;
        }

        /// <summary>
        /// Parses the typed text into a Distance. If parsing throws, a toast is shown and
        /// CalibrationFactor keeps its previous value. This also runs whenever the NMEA handler
        /// writes the field.
        /// </summary>
        private void TxtSurveyElevation_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                Distance surveyElevation = (Distance)txtSurveyElevation.Text;
                UpdateCalibration(_currentElevation, surveyElevation);
            }
            catch
            {
                App.Notifier.MakeToast("Invalid Elevation ,Please enter a valid elevation value e.g 50ft", ToastLength.Short, NotificationType.Information);
            }
        }

        private void SwtManual_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            txtSurveyElevation.Enabled = e.IsChecked;
        }

        public override void OnResume()
        {
            _nmea.OnNmeaData += _Nmea_OnNmeaData;
            base.OnResume();
        }

        public override void OnPause()
        {
            // Removed on every pause, as OnResume adds it on every resume.
            _nmea.OnNmeaData -= _Nmea_OnNmeaData;
            base.OnPause();
        }

        /// <summary>
        /// Hands this dialog to the host Activity, which must implement IDialogListener and can
        /// read CalibrationFactor, then closes the dialog.
        /// </summary>
        void btnSet_Click(object sender, System.EventArgs e)
        {
            (Activity as IDialogListener).onDialogPositiveClick(this);
            Dismiss();
        }

        void _Nmea_OnNmeaData(object source, NmeaEventArgs e)
        {
            if (e.GpsData != null)
            {
                var coordinates = e.GpsData.Position;
                // Updated on every fix, even when no Interpolator is set, so manual entries use
                // the latest elevation.
                _currentElevation = coordinates.Altitude + _nmea.GpsAntennaHeight;
                if (Interpolator != null)
                {
                    // Views are changed inside RunOnUiThread because Android views may only be
                    // touched on the UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        lblCurrentElevation.Text = _currentElevation.ToString();
                        if (!swtManual.Checked)
                        {
                            // Automatic mode: the interpolator estimates the survey elevation at
                            // the current position.
                            Distance surveyElevation = Interpolator.GetValue(coordinates);
                            txtSurveyElevation.Text = surveyElevation.ToString();
                            UpdateCalibration(_currentElevation, surveyElevation);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The factor is GPS elevation minus survey elevation, shown converted to App.MinorUnit.
        /// For example, an altitude of 102 m plus a 2 m antenna against a survey value of 100 m
        /// gives 4 m.
        /// </summary>
        private void UpdateCalibration(Distance currentElevation, Distance surveyElevation)
        {
            CalibrationFactor = currentElevation - surveyElevation;
            lblCalibrationFactor.Text = CalibrationFactor.Convert(App.MinorUnit).ToString();
        }
    }
}
