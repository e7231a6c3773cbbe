/*
 * Shows live GNSS status from the host activity's NMEA source and plays a warning sound when
 * positioning is lost or degraded. Incoming sentences are throttled to about one every 900 ms and
 * posted to the UI thread, where UpdateGpsStat fills the text views. A continuity error instead
 * clears the display and shows a toast. Handlers are attached in OnCreateView and detached in
 * OnDestroyView.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Android.App;
using Android.Views;

using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Media;

using SelleTia;
using System.IO;
using CaltaNo.General;

namespace CaltaNo
{
	public class GpsStatFragment : Fragment
	{
		TextView txtGpsValid, txtFixQuality, txtLat, txtLong, txtElev, 
		txtUpdatedOn, txtSpeed, txtCourse;

		/// <summary>
		/// Played when data is missing, when there is no fix, or when OnlyRtkFix is set and the
		/// solution is not RTK fixed.
		/// </summary>
		MediaPlayer _SoundNoRtk;

		TextView txtNoSatellites, lblSpeed;
		/// <summary>
		/// True when the smallest screen width is under 600 dp; in that layout the satellite count
		/// is never filled in.
		/// </summary>
		bool _IsMobileLayout;

        Nmea _Nmea;

        INotifyUser _Notifier;

        #region Properties
        /// <summary>
        /// When set, the fix quality shows green only for an RTK fixed solution, and red with the
        /// warning sound for anything else.
        /// </summary>
        public bool OnlyRtkFix { get; set; }
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            var view = inflater.Inflate(Resource.Layout.fragment_sendgps, container, false);

            // The hosting Activity must implement INmeaable; the handlers added here are removed
            // in OnDestroyView, so the NMEA source stops calling this fragment once its view is
            // gone.
            _Nmea = (Activity as INmeaable).Nmea;
            _Nmea.OnNmeaData += new NmeaEventHandler(_Nmea_OnNmeaData);
            _Nmea.onNmeaError += new ErrorEventHandler(_Nmea_onNmeaError);
            _Notifier = Activity as INotifyUser;

            var config = Resources.Configuration;
            _IsMobileLayout = (config.SmallestScreenWidthDp < 600);

            _SoundNoRtk = MediaPlayer.Create(Activity, Resource.Raw.nortk);
			txtGpsValid = view.FindViewById<TextView>(Resource.Id.txtGpsValid);
			txtFixQuality = view.FindViewById<TextView>(Resource.Id.txtFixQuality);
			txtLat = view.FindViewById<TextView>(Resource.Id.txtLat);
			txtLong = view.FindViewById<TextView>(Resource.Id.txtLong);
			txtElev = view.FindViewById<TextView>(Resource.Id.txtElev);
			txtUpdatedOn = view.FindViewById<TextView>(Resource.Id.txtUpdatedOn);
			txtSpeed = view.FindViewById<TextView>(Resource.Id.txtSpeed);
			txtCourse = view.FindViewById<TextView>(Resource.Id.txtCourse);
			txtNoSatellites = view.FindViewById<TextView>(Resource.Id.txtNoSatellites);
			lblSpeed = view.FindViewById<TextView>(Resource.Id.lblSpeed);

            _GnssUpdateWatch = Stopwatch.StartNew();

            return view;
		}

        public override void OnDestroyView()
        {
            _Nmea.OnNmeaData -= _Nmea_OnNmeaData;
            _Nmea.onNmeaError -= _Nmea_onNmeaError;
            base.OnDestroyView();
        }

		void _Nmea_onNmeaError(object sender, ErrorEventArgs e)
		{
            // Only continuity failures clear the display; other NMEA errors are ignored here.
            if (e.GetException() is NmeaDataContinuityException)
            {
                // Marshall back onto UI thread
                App.SynchronizationContext.Post((o) =>
                {
                    UpdateGpsStat(null);
                    _Notifier.MakeToast("GNSS connection lost or disconnected", ToastLength.Long, NotificationType.Error);
                }, null);
            }
		}

        object thisLock = new object();
        // Started here as well, since a sentence can arrive before OnCreateView restarts it.
        Stopwatch _GnssUpdateWatch = Stopwatch.StartNew();
		/// <summary>
		/// Sentences that arrive sooner than 900 ms after the last posted refresh are dropped, not
		/// queued, and the watch restarts as soon as a refresh is posted.
		/// </summary>
		void _Nmea_OnNmeaData(object source, NmeaEventArgs e)
		{
            if (_GnssUpdateWatch.ElapsedMilliseconds >= 900)
            {
                // Marshall back onto UI thread
                App.SynchronizationContext.Post((o) =>
                {
                    UpdateGpsStat(e.GpsData);
                }, null);

                _GnssUpdateWatch.Restart();
            }
		}
		/// <summary>
		/// Must run on the UI thread; both callers make sure of this by posting through the app's
		/// synchronization context.
		/// </summary>
		public void UpdateGpsStat(GPSData data)
		{
            // Any exception inside, for example bool.Parse on text that is not a boolean, is
            // caught and ignored, leaving the fields as far as they got.
            try
            {
                // Null means no usable GNSS input: every field shows a dash, validity turns red
                // and the warning plays.
                if (data == null)
                {
                    txtGpsValid.Text = "False";
                    txtFixQuality.Text = "-";
                    txtLat.Text = "-";
                    txtLong.Text = "-";
                    txtElev.Text = "-";
                    txtUpdatedOn.Text = "-";
                    txtCourse.Text = "-";
                    txtSpeed.Text = "-";
                    txtNoSatellites.Text = "-";

                    txtGpsValid.SetTextColor(Color.Red);

                    _SoundNoRtk.Start();
                }
                else
                {
                    txtGpsValid.Text = data.GPSFix;
                    txtFixQuality.Text = data.FixQuality;
                    txtLat.Text = data.Latitude;
                    txtLong.Text = data.Longitude;
                    txtElev.Text = data.Altitude;
                    txtUpdatedOn.Text = data.FixDateTime.ToString("HH:mm:ss");
                    txtCourse.Text = data.Course;

                    // The label follows the same working system as the value; for example a speed
                    // of 3.456 is shown as 3.46.
                    lblSpeed.Text = (App.WorkingSystem == MeasurementSystem.Si) ? "Speed(KPH)" : "Speed(MPH)";
                    txtSpeed.Text = data.GetSpeed(App.WorkingSystem).ToString("0.00");

                    // GPSFix holds a boolean as text, such as "True", and is parsed here and again
                    // below.
                    txtGpsValid.SetTextColor((bool.Parse(data.GPSFix)) ? Color.Green : Color.Red);

                    if (!_IsMobileLayout)
                    {
                        txtNoSatellites.Text = data.Satellites.ToString();
                    }

                    // Without a fix the method returns here, so the fix quality colour keeps
                    // whatever it was last set to.
                    if (!bool.Parse(data.GPSFix))
                    {
                        _SoundNoRtk.Start();
                        return;
                    }

                    if (OnlyRtkFix)
                    {
                        if (data.FixQuality == FIXQUALITY.RTKFixed.ToString())
                        {
                            txtFixQuality.SetTextColor(Color.Green);
                        }
                        else
                        {
                            txtFixQuality.SetTextColor(Color.Red);
                            _SoundNoRtk.Start();
                        }
                    }
                    else
                    {
                        // Copies the latitude text colour, which undoes any green or red left over
                        // from OnlyRtkFix mode.
                        txtFixQuality.SetTextColor(new Color(txtLat.CurrentTextColor));
                    }

                }
            }
            catch (System.Exception)
            {

            }
        }
	}
}
