// Stand-in for the Android platform: Android.Content.Context of Mono.Android.
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    /// <summary>
    /// Access to the app's resources, the device's system services and broadcasts. Registered
    /// receivers are kept for the whole process, as the system keeps them.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        /// <summary>
        /// Name of the Wi-Fi service, a WifiManager.
        /// </summary>
        public const string WifiService = "wifi";

        /// <summary>
        /// Name of the Bluetooth service, a BluetoothManager.
        /// </summary>
        public const string BluetoothService = "bluetooth";

        /// <summary>
        /// Name of the layout inflater service, a LayoutInflater for this context.
        /// </summary>
        public const string LayoutInflaterService = "layout_inflater";

        /// <summary>
        /// Name of the notification service, a NotificationManager.
        /// </summary>
        public const string NotificationService = "notification";

        private static readonly object _RegistrationsLock = new object();
        private static readonly List<Registration> _Registrations = new List<Registration>();

        /// <summary>
        /// Creates a context.
        /// </summary>
        protected Context()
        {
        }

        /// <summary>
        /// The app's resources, read from its resource files.
        /// </summary>
        public virtual Resources Resources => ActivityThread.Resources;

        /// <summary>
        /// Opens the content that Uris name.
        /// </summary>
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        /// <summary>
        /// The device's package manager.
        /// </summary>
        public virtual PackageManager PackageManager => PackageManager.Instance;

        /// <summary>
        /// The app's cache folder: "cache" in the host's data folder, created when asked for.
        /// </summary>
        public virtual Java.IO.File CacheDir => new Java.IO.File(HostSettings.CacheDirectory);

        /// <summary>
        /// Returns the service of the given name ("wifi", "bluetooth", "layout_inflater",
        /// "notification", "location"), or null for a service the stand-in lacks.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case WifiService:
                    return new WifiManager();
                case BluetoothService:
                    return new BluetoothManager();
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                case NotificationService:
                    return NotificationManager.Instance;
                case "location":
                    return LocationManager.Instance;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Granted when the app has asked for the permission and its manifest declares it;
        /// otherwise denied.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission)
        {
            return ActivityThread.CheckPermission(permission);
        }

        /// <summary>
        /// Starts the activity the intent names; throws ActivityNotFoundException when nothing
        /// handles it.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            ActivityThread.StartActivity(this as Activity, intent, -1, null);
        }

        /// <summary>
        /// Registers the receiver for broadcasts whose action the filter names. A receiver may be
        /// registered under several filters. Returns null: there are no sticky broadcasts.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (_RegistrationsLock)
            {
                _Registrations.Add(new Registration(this, receiver, filter));
            }
            return null;
        }

        /// <summary>
        /// Removes every registration of the receiver; throws IllegalArgumentException when it
        /// has none, as Android does.
        /// </summary>
        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            int removed;
            lock (_RegistrationsLock)
            {
                removed = _Registrations.RemoveAll(r => r.Receiver == receiver);
            }
            if (removed == 0)
            {
                throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>
        /// Delivers the intent to each receiver registered for its action, in the order of
        /// registration, on the calling thread.
        /// </summary>
        internal static void DeliverBroadcast(Intent intent)
        {
            List<Registration> targets = new List<Registration>();
            lock (_RegistrationsLock)
            {
                foreach (Registration registration in _Registrations)
                {
                    if (registration.Filter.MatchesAction(intent.Action) && !targets.Exists(t => t.Receiver == registration.Receiver))
                    {
                        targets.Add(registration);
                    }
                }
            }
            foreach (Registration target in targets)
            {
                target.Receiver.OnReceive(target.Context, intent);
            }
        }

        /// <summary>
        /// One receiver registered under one filter by one context.
        /// </summary>
        private sealed class Registration
        {
            public Registration(Context context, BroadcastReceiver receiver, IntentFilter filter)
            {
                Context = context;
                Receiver = receiver;
                Filter = filter;
            }

            public Context Context { get; }

            public BroadcastReceiver Receiver { get; }

            public IntentFilter Filter { get; }
        }
    }
}
