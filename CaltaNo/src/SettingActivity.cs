/*
 * Shows the app's settings screen, built from the preferences XML resource, and keeps each entry's
 * displayed summary or check state in step with the stored value. OnCreate builds the screen and
 * then fills every entry through LoadPreferences. LoadPreferences uses one of two LoadPreference
 * overloads, chosen by whether the default is a string or a bool. While the screen is resumed,
 * OnSharedPreferenceChanged refreshes the entry for the changed key, shows warnings for some keys,
 * and appends the key to _SettingChgList. OnBackPressed returns that list to the opening activity
 * as a string array under SettingChangedKey.
 */
using System;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Widget;
using Android.Views;
using AlertDialog = Android.App.AlertDialog;
using Context = Android.Content.Context;
using static Android.Preferences.PreferenceFragment;
using static Android.Preferences.Preference;

namespace CaltaNo
{
    /// <summary>
    /// Settings screen; it reports the keys that changed back to the activity that opened it.
    /// </summary>
    [Activity(Label = "Setting Activity")]
    public class SettingActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        #region Public Constants

        /// <summary>
        /// Each PREF_KEY_ value is passed to FindPreference, so it has to equal a key in the
        /// preferences XML resource. A check-box key with no match would make the change handler
        /// throw when it sets Checked on the null lookup result.
        /// </summary>
        public const string PREF_KEY_LOGRTKFIX = "pref_LogRtkFix";

        public const string PREF_KEY_INCHESPERARROW = "pref_DitchInchesPerArrow";

        public const string PREF_KEY_ELEVATIONDELTA = "pref_DitchElevationDelta";

        public const string PREF_KEY_CRSRAISE = "pref_ListCrsRaise";

        public const string PREF_KEY_CRSLOWER = "pref_ListCrsLower";

        public const string PREF_KEY_AUTOMIN = "pref_AutoMin";

        public const string PREF_KEY_AUTOMAX = "pref_AutoMax";

        public const string PREF_KEY_DRAWONMAP = "pref_DrawOnMap";

        public const string PREF_KEY_SENDCMD = "pref_SendCmd";

        public const string PREF_KEY_MAPOFFSET = "pref_ListMapOffset";

        public const string PREF_KEY_OVERDEPTHMARKER = "pref_OverDepthMarker";

        public const string PREF_KEY_BLADEHEIGHT = "pref_SlopeBladeHeight";

        public const string PREF_KEY_GPSHEIGHT = "pref_GpsToBladeHeight";

        public const string PREF_KEY_SHOWGNSSFRAG = "pref_ShowGnssFrag";

        public const string PREF_KEY_SHOWMAPFRAG = "pref_ShowMapFrag";

        public const string PREF_KEY_SHOWMODEFRAG = "pref_ShowModeFrag";

        public const string PREF_KEY_MEASUREMENTSYSTEM = "pref_ListMeasureSystem";

        public const string PREF_KEY_LOGFORMAT = "pref_ListLogFormat";

        /// <summary>
        /// This is not a preference key: it names the intent extra that OnBackPressed uses to hand
        /// the changed keys to the caller.
        /// </summary>
        public const string SettingChangedKey = "SettingChanged";

        public const string PREF_KEY_GRADEALERT = "pref_GradeAlert";

        public const string PREF_KEY_LOGALERT = "pref_LogAlert";

        public const string PREF_KEY_GNSSDELAYALERT = "pref_GnssMessageDelayAlert";

        public const string PREF_KEY_USEABZHW = "pref_UseAlrenoHw";

        /// <summary>
        /// The three PID keys are text settings whose fallback summaries come from the PidKp, PidKi
        /// and PidKd string resources rather than def_ resources, both on load and on change.
        /// </summary>
        public const string PREF_KEY_PID_Kp = "pref_PidKp";

        public const string PREF_KEY_PID_Ki = "pref_PidKi";

        public const string PREF_KEY_PID_Kd = "pref_PidKd";

        /// <summary>
        /// Like the PID keys, the access point keys fall back to the SoftApSsid and SoftApPassword
        /// string resources when nothing is stored.
        /// </summary>
        public const string PREF_KEY_AP_SSID = "pref_ApSsid";

        public const string PREF_KEY_AP_Password = "pref_ApPassword";

        public const string PREF_KEY_DITCHMAXCUT = "pref_DitchMaxCut";

        public const string PREF_KEY_SWATH_WIDTH = "pref_SwathWidth";

        public const string PREF_KEY_ENABLE_AUTONUDGE = "pref_EnableAutoNudge";

        #endregion

        #region Private Fields

        /// <summary>
        /// Keys changed during this visit; they are handed back to the caller when Back is pressed.
        /// </summary>
        private System.Collections.Generic.List<string> _SettingChgList = new System.Collections.Generic.List<string>();

        #endregion

        #region Protected Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This must run before LoadPreferences: FindPreference searches the hierarchy built
            // here, so without it every lookup returns null and no summary or check state is
            // filled.
            AddPreferencesFromResource(Resource.Xml.preferences);
            LoadPreferences();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The listener is registered only while the screen is resumed, so it never receives
            // changes after OnPause.
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // This pairs with the registration in OnResume, so a change made while the screen is
            // paused is not recorded in _SettingChgList.
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }

        /// <summary>
        /// The result is set before base.OnBackPressed, because finishing the activity delivers
        /// whatever result has been set by then.
        /// </summary>
        public override void OnBackPressed()
        {
            // No other method here sets a result, so the changed-key list reaches the caller only
            // when the user leaves with Back.
            var res = new Intent();
            // The extra is a string array of changed keys, which may contain duplicates; if
            // nothing changed it is empty rather than missing.
            res.PutExtra(SettingChangedKey, _SettingChgList.ToArray());
            SetResult(Result.Ok, res);
            base.OnBackPressed();

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Dispatches on the changed key through an if-else chain of ordinal, case-sensitive
        /// comparisons. Text settings get their summary refreshed and check boxes get Checked reset
        /// from the store. A key that matches no branch is still recorded at the end.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {


            // An emptied text field is stored back as "0", so later numeric parsing of the value
            // never sees an empty string. Commit writes the change at once and fires this listener
            // again for the same key.
            if (FindPreference(key) is EditTextPreference && sharedPreferences.GetString(key, "0").Length == 0)
            {
                var editor = sharedPreferences.Edit();
                // For example, clearing the elevation delta field stores an empty string and this
                // writes "0". The nested call sees length 1, so it does not write again; it sets
                // the summary to "0" and records the key. The outer call then continues with the
                // stored "0" and records the key a second time.
                editor.PutString(key, "0");
                editor.Commit();
            }

            // Check-box branches default to true, except the grade and log alerts, which default
            // to false. The default only matters when the key has no stored value.
            if (key.Equals(PREF_KEY_LOGRTKFIX))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }
            else if (key.Equals(PREF_KEY_INCHESPERARROW))
            {
                // Text settings show their stored value as the summary, using the resource default
                // when nothing is stored.
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_inchesPerArrow));
            }
            else if (key.Equals(PREF_KEY_ELEVATIONDELTA))
            {
                // Each text branch passes the same resource default that LoadPreferences uses for
                // its key, so the summary reads the same whether it was set on open or after a
                // change.
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_elevationDelta));
            }
            else if (key.Equals(PREF_KEY_DITCHMAXCUT))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_ditchMaxCut));
            }
            else if (key.Equals(PREF_KEY_SWATH_WIDTH))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_swathWidth));
            }
            else if (key.Equals(PREF_KEY_CRSRAISE))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_crsRaiseAdjust));
            }
            else if (key.Equals(PREF_KEY_CRSLOWER))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_crsLowerAdjust));
            }
            else if (key.Equals(PREF_KEY_AUTOMIN))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_autoMin));
            }
            else if (key.Equals(PREF_KEY_AUTOMAX))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_autoMax));
            }
            else if (key.Equals(PREF_KEY_DRAWONMAP))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }
            else if (key.Equals(PREF_KEY_SENDCMD))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }
            else if (key.Equals(PREF_KEY_USEABZHW))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }
            else if (key.Equals(PREF_KEY_MAPOFFSET))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_mapOffset));
            }
            else if (key.Equals(PREF_KEY_OVERDEPTHMARKER))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }
            else if (key.Equals(PREF_KEY_BLADEHEIGHT))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_bladeHeight));
            }
            else if (key.Equals(PREF_KEY_GPSHEIGHT))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_gpsBlade));
            }
            else if (key.Equals(PREF_KEY_SHOWGNSSFRAG) || key.Equals(PREF_KEY_SHOWMAPFRAG) || key.Equals(PREF_KEY_SHOWMODEFRAG))
            {
                
                // The three view toggles share one branch. The cast assumes each key belongs to a
                // check box and throws otherwise.
                var pref = (CheckBoxPreference)FindPreference(key);
                pref.Checked = sharedPreferences.GetBoolean(key, true);
                // Only enabling a view shows the warning, because enabling views resets any survey
                // or grading run.
                if (pref.Checked)
                {
                    // The toast is advisory only; nothing here stops a running survey or grading
                    // process.
                    Toast.MakeText(this, "Make sure all ongoing Survey/Grading processes are stopped, as enabling views resets them", ToastLength.Long).Show();
                }
            }
            else if (key.Equals(PREF_KEY_MEASUREMENTSYSTEM))
            {
                // Unlike the other text settings, this branch also raises a toast on every change
                // it receives.
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_measurementSystem));
                // A change of measurement system takes effect only after a restart, so the user is
                // told to restart.
                Toast.MakeText(this, "CaltaNo must be RESTARTED in order to work properly!", ToastLength.Long).Show();
            }
            else if (key.Equals(PREF_KEY_LOGFORMAT))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_logFormat));
            }
            else if (key.Equals(PREF_KEY_GRADEALERT))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, false);
            }
            else if (key.Equals(PREF_KEY_LOGALERT))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, false);
            }
            else if (key.Equals(PREF_KEY_GNSSDELAYALERT))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.def_gnssDelayAlert));
            }
            else if (key.Equals(PREF_KEY_PID_Kp))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.PidKp));
            }
            else if (key.Equals(PREF_KEY_PID_Ki))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.PidKi));
            }
            else if (key.Equals(PREF_KEY_PID_Kd))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.PidKd));
            }
            else if (key.Equals(PREF_KEY_AP_SSID))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.SoftApSsid));
            }
            else if (key.Equals(PREF_KEY_AP_Password))
            {
                FindPreference(key).Summary = sharedPreferences.GetString(key, Resources.GetString(Resource.String.SoftApPassword));
            }
            else if (key.Equals(PREF_KEY_ENABLE_AUTONUDGE))
            {
                ((CheckBoxPreference)FindPreference(key)).Checked = sharedPreferences.GetBoolean(key, true);
            }

            // Keys are added on every change, so one key can appear several times; Commit above
            // also triggers a second call that adds it again.
            _SettingChgList.Add(key);
        }

        /// <summary>
        /// Fills each preference's summary or check state from stored values, using resource or
        /// literal defaults when a key has never been set.
        /// </summary>
        private void LoadPreferences()
        {
            // The store is read once and passed to every LoadPreference call, so all lookups use
            // the same preferences.
            var sharedPref = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);

            // The overload is picked by the default's type. Bool literals and Resources.GetBoolean
            // results go to the check-box overload, and Resources.GetString results go to the
            // summary overload.
            LoadPreference(sharedPref, PREF_KEY_LOGRTKFIX, true);

            LoadPreference(sharedPref, PREF_KEY_INCHESPERARROW, Resources.GetString(Resource.String.def_inchesPerArrow));

            LoadPreference(sharedPref, PREF_KEY_ELEVATIONDELTA, Resources.GetString(Resource.String.def_elevationDelta));

            LoadPreference(sharedPref, PREF_KEY_CRSRAISE, Resources.GetString(Resource.String.def_crsRaiseAdjust));

            LoadPreference(sharedPref, PREF_KEY_CRSLOWER, Resources.GetString(Resource.String.def_crsLowerAdjust));

            LoadPreference(sharedPref, PREF_KEY_AUTOMIN, Resources.GetString(Resource.String.def_autoMin));

            LoadPreference(sharedPref, PREF_KEY_AUTOMAX, Resources.GetString(Resource.String.def_autoMax));

            LoadPreference(sharedPref, PREF_KEY_MAPOFFSET, Resources.GetString(Resource.String.def_mapOffset));

            LoadPreference(sharedPref, PREF_KEY_DRAWONMAP, true);

            LoadPreference(sharedPref, PREF_KEY_SENDCMD, true);

            // The default here comes from a boolean resource, while the change handler falls back
            // to true for this key. Either default applies only when nothing is stored.
            LoadPreference(sharedPref, PREF_KEY_USEABZHW, Resources.GetBoolean(Resource.Boolean.def_useABZhw));

            LoadPreference(sharedPref, PREF_KEY_OVERDEPTHMARKER, true);

            LoadPreference(sharedPref, PREF_KEY_BLADEHEIGHT, Resources.GetString(Resource.String.def_bladeHeight));

            LoadPreference(sharedPref, PREF_KEY_GPSHEIGHT, Resources.GetString(Resource.String.def_gpsBlade));

            // All three view toggles default to checked.
            LoadPreference(sharedPref, PREF_KEY_SHOWMAPFRAG, true);
            LoadPreference(sharedPref, PREF_KEY_SHOWGNSSFRAG, true);
            LoadPreference(sharedPref, PREF_KEY_SHOWMODEFRAG, true);

            LoadPreference(sharedPref, PREF_KEY_MEASUREMENTSYSTEM, Resources.GetString(Resource.String.def_measurementSystem));

            LoadPreference(sharedPref, PREF_KEY_LOGFORMAT, Resources.GetString(Resource.String.def_logFormat));

            // The grade and log alerts default to unchecked, matching the false defaults in the
            // change handler.
            LoadPreference(sharedPref, PREF_KEY_GRADEALERT, false);

            LoadPreference(sharedPref, PREF_KEY_LOGALERT, false);

            LoadPreference(sharedPref, PREF_KEY_GNSSDELAYALERT, Resources.GetString(Resource.String.def_gnssDelayAlert));

            LoadPreference(sharedPref, PREF_KEY_PID_Kp, Resources.GetString(Resource.String.PidKp));

            LoadPreference(sharedPref, PREF_KEY_PID_Ki, Resources.GetString(Resource.String.PidKi));

            LoadPreference(sharedPref, PREF_KEY_PID_Kd, Resources.GetString(Resource.String.PidKd));

            LoadPreference(sharedPref, PREF_KEY_AP_SSID, Resources.GetString(Resource.String.SoftApSsid));

            LoadPreference(sharedPref, PREF_KEY_AP_Password, Resources.GetString(Resource.String.SoftApPassword));

            // Ditch max cut and swath width are text settings, filled like the others with their
            // def_ resources as defaults.
            LoadPreference(sharedPref, PREF_KEY_DITCHMAXCUT, Resources.GetString(Resource.String.def_ditchMaxCut));

            LoadPreference(sharedPref, PREF_KEY_SWATH_WIDTH, Resources.GetString(Resource.String.def_swathWidth));

            LoadPreference(sharedPref, PREF_KEY_ENABLE_AUTONUDGE, Resources.GetBoolean(Resource.Boolean.def_EnableAutoNudge));
        }

        /// <summary>
        /// Sets the summary of a text-valued preference to its stored string, or to defaultValue
        /// when nothing is stored.
        /// </summary>
        private void LoadPreference(ISharedPreferences sharedPref, string key, string defaultValue)
        {
            var pref = FindPreference(key);
            // When the key has no entry on the screen, FindPreference returns null, the whole
            // condition is false and the key is skipped. Any non-null preference, of whatever
            // type, gets its summary set.
            if (pref != null || pref is EditTextPreference)
            {
                string val = sharedPref.GetString(key, defaultValue);
                // The summary is the raw stored string, with no unit or formatting added.
                pref.Summary = val;
            }
        }

        /// <summary>
        /// The cast throws if the key belongs to a preference that is not a check box, so only
        /// boolean keys may be passed.
        /// </summary>
        private void LoadPreference(ISharedPreferences sharedPref, string key, bool defaultValue)
        {
            // Casting a null lookup result gives null without throwing, so a key with no entry is
            // skipped by the check below.
            var pref = (CheckBoxPreference)FindPreference(key);
            if (pref != null)
            {
                // The stored boolean wins; defaultValue applies only when the key has never been
                // written.
                bool val = sharedPref.GetBoolean(key, defaultValue);
                if (pref != null)
                {
                    pref.Checked = val;
                }
            }
        }






        #endregion
    }


}
