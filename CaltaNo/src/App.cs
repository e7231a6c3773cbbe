using System;
using System.IO;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Preferences;
using Common.Tools;
using DaPelsalixWifiCommLib2.General;
using DaPelsalixWifiCommLib2.LogProviders;
using SelleTia;

namespace CaltaNo
{
    /// <summary>
    /// Application-wide settings and services. Init is called once by the main activity; the
    /// units follow the measurement system chosen then (a change needs a restart), the other
    /// settings are read from the shared preferences each time they are asked for.
    /// </summary>
    public static class App
    {
        private static IAnalyticsLogger _LogAnalytics;

        private static ILogProvider _LogProvider;

        public static Context Context { get; private set; }

        public static INotifyUser Notifier { get; private set; }

        public static MeasurementSystem WorkingSystem { get; private set; }

        /// <summary>
        /// Unit of small lengths: inches, or centimetres in the metric system.
        /// </summary>
        public static DistanceUnits MinorUnit { get; private set; }

        /// <summary>
        /// Unit of distances and elevations: feet, or metres in the metric system.
        /// </summary>
        public static DistanceUnits SemiMajorUnit { get; private set; }

        public static DeviceType DeviceType { get; private set; }

        public static SynchronizationContext SynchronizationContext
        {
            get { return Android.App.Application.SynchronizationContext; }
        }

        public static string Tag
        {
            get { return Context.Resources.GetString(Resource.String.app_name); }
        }

        /// <summary>
        /// The rolling log in the app's log folder, shared by everything that logs; made on first
        /// use.
        /// </summary>
        public static ILogProvider LogProvider
        {
            get { return _LogProvider ??= new SeriLogProvider(new StorageWrapper()); }
        }

        /// <summary>
        /// Logs to the app's log folder; made on first use.
        /// </summary>
        public static IAnalyticsLogger LogAnalytics
        {
            get { return _LogAnalytics ??= new AnalyticsLogger(); }
        }

        public static string DaRootDirectory
        {
            get { return Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "CaltaNo"); }
        }

        public static string LogDirectory
        {
            get { return Path.Combine(DaRootDirectory, "Logs"); }
        }

        public static string CacheDirectory
        {
            get { return Context.CacheDir.AbsolutePath; }
        }

        public static string TileCache
        {
            get { return Path.Combine(CacheDirectory, "Tiles"); }
        }

        /// <summary>
        /// Milliseconds without GNSS data after which the stream counts as stale.
        /// </summary>
        public static int GnssDelayTimeout
        {
            get { return (int)(ReadDouble(SettingActivity.PREF_KEY_GNSSDELAYALERT, Resource.String.def_gnssDelayAlert) * 1000); }
        }

        public static LogFormat LogFormat
        {
            get { return Enum.Parse<LogFormat>(Preferences.GetString(SettingActivity.PREF_KEY_LOGFORMAT, Context.Resources.GetString(Resource.String.def_logFormat))); }
        }

        public static Distance MapMarkerInterval
        {
            get { return new Distance(ReadDouble(SettingActivity.PREF_KEY_MAPOFFSET, Resource.String.def_mapOffset), SemiMajorUnit); }
        }

        public static Distance SwathWidth
        {
            get { return new Distance(ReadDouble(SettingActivity.PREF_KEY_SWATH_WIDTH, Resource.String.def_swathWidth), SemiMajorUnit); }
        }

        public static Distance MaxCut
        {
            get { return new Distance(ReadDouble(SettingActivity.PREF_KEY_DITCHMAXCUT, Resource.String.def_ditchMaxCut), MinorUnit); }
        }

        public static bool OnlyRtkFix
        {
            get { return Preferences.GetBoolean(SettingActivity.PREF_KEY_LOGRTKFIX, true); }
        }

        public static bool AlertOnLog
        {
            get { return Preferences.GetBoolean(SettingActivity.PREF_KEY_LOGALERT, false); }
        }

        public static bool AlertOnBar
        {
            get { return Preferences.GetBoolean(SettingActivity.PREF_KEY_GRADEALERT, false); }
        }

        public static bool IsAutoNudgeEnabled
        {
            get { return Preferences.GetBoolean(SettingActivity.PREF_KEY_ENABLE_AUTONUDGE, Context.Resources.GetBoolean(Resource.Boolean.def_EnableAutoNudge)); }
        }

        /// <summary>
        /// Both controllers of the Alreno hardware are chosen by the one setting.
        /// </summary>
        public static bool UseAutoBotzController
        {
            get { return Preferences.GetBoolean(SettingActivity.PREF_KEY_USEABZHW, Context.Resources.GetBoolean(Resource.Boolean.def_useABZhw)); }
        }

        public static bool UseSyneLiaController
        {
            get { return UseAutoBotzController; }
        }

        public static string AccessPointSSID
        {
            get { return Preferences.GetString(SettingActivity.PREF_KEY_AP_SSID, Context.Resources.GetString(Resource.String.SoftApSsid)); }
        }

        public static string AccessPointPassword
        {
            get { return Preferences.GetString(SettingActivity.PREF_KEY_AP_Password, Context.Resources.GetString(Resource.String.SoftApPassword)); }
        }

        private static ISharedPreferences Preferences
        {
            get { return PreferenceManager.GetDefaultSharedPreferences(Context); }
        }

        /// <summary>
        /// Takes the activity as the app's context and notifier, and fixes the units and the
        /// device type.
        /// </summary>
        public static void Init(Android.App.Activity activity)
        {
            Context = activity;
            Notifier = activity as INotifyUser;
            WorkingSystem = Enum.Parse<MeasurementSystem>(Preferences.GetString(SettingActivity.PREF_KEY_MEASUREMENTSYSTEM, Context.Resources.GetString(Resource.String.def_measurementSystem)));
            MinorUnit = WorkingSystem == MeasurementSystem.Metric ? DistanceUnits.Centimeter : DistanceUnits.Inch;
            SemiMajorUnit = WorkingSystem == MeasurementSystem.Metric ? DistanceUnits.Meter : DistanceUnits.Feet;
            switch (Context.Resources.Configuration.ScreenLayout & ScreenLayout.SizeMask)
            {
                case ScreenLayout.SizeSmall:
                    DeviceType = DeviceType.Small;
                    break;
                case ScreenLayout.SizeLarge:
                case ScreenLayout.SizeXlarge:
                    DeviceType = DeviceType.Large;
                    break;
                default:
                    DeviceType = DeviceType.Medium;
                    break;
            }
        }

        private static double ReadDouble(string key, int defaultResourceId)
        {
            return Convert.ToDouble(Preferences.GetString(key, Context.Resources.GetString(defaultResourceId)), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
