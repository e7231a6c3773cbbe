// Stand-in for the Android platform: Android.Content.Context of Mono.Android.
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Net.Wifi;

namespace Android.Content
{
    /// <summary>
    /// Access to the device's system services and to broadcasts. Registered receivers are kept
    /// for the whole process, as the system keeps them.
    /// </summary>
    public abstract class Context
    {
        /// <summary>
        /// Name of the Wi-Fi service, a WifiManager.
        /// </summary>
        public const string WifiService = "wifi";

        /// <summary>
        /// Name of the Bluetooth service, a BluetoothManager.
        /// </summary>
        public const string BluetoothService = "bluetooth";

        private static readonly object _RegistrationsLock = new object();
        private static readonly List<Registration> _Registrations = new List<Registration>();

        /// <summary>
        /// Creates a context.
        /// </summary>
        protected Context()
        {
        }

        /// <summary>
        /// Returns the service of the given name, or null for a service the stand-in lacks.
        /// </summary>
        public virtual object GetSystemService(string name)
        {
            switch (name)
            {
                case WifiService:
                    return new WifiManager();
                case BluetoothService:
                    return new BluetoothManager();
                default:
                    return null;
            }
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
