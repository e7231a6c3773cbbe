/*
 * Lets the user pick a Bluetooth device: while the activity is visible a device enumerator fills
 * the list, and a tap returns the chosen row's id as the activity result.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Common.Tools.Background;
using RenviRio.Communication.BluetoothClassic.Android;

namespace CaltaNo
{
    /// <summary>
    /// Lists the paired Bluetooth devices that discovery finds; choosing one returns its address
    /// under "device_address".
    /// </summary>
    [Activity(Label = "Select a device")]
    public class DeviceListActivity : ListActivity
    {
        public const string EXTRA_DEVICE_ADDRESS = "device_address";

        private BTClassicDeviceEnumerator _Enumerator;
        private ArrayAdapter<string> _Devices;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Canceled is set first so that leaving without a choice, for example with Back,
            // reports no device.
            SetResult(Result.Canceled);
            _Devices = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1);
            ListAdapter = _Devices;
            _Enumerator = new BTClassicDeviceEnumerator(App.LogProvider, new BackgroundPollFactory(), this);
            // The adapter is only changed on the UI thread, and each update replaces the whole
            // list rather than adding to it.
            _Enumerator.AvailableDevicesUpdated += (s, e) => RunOnUiThread(() =>
            {
                _Devices.Clear();
                // Each row is the name, a newline, then the id; OnListItemClick depends on this
                // layout.
                _Devices.AddAll(_Enumerator.AvailableDevices.Select(d => d.Name + "\n" + d.Id).ToList());
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Discovery restarts each time the activity becomes visible, and OnStop cancels it
            // before stopping the enumerator.
            _Enumerator.OnStart();
            _Enumerator.DiscoverBluetoothDevices();
        }

        protected override void OnStop()
        {
            _Enumerator.CancelDiscovery();
            _Enumerator.OnStop();
            base.OnStop();
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var intent = new Intent();
            // The text after the last newline is the id, so a name that itself holds a newline
            // still gives the right id.
            intent.PutExtra(EXTRA_DEVICE_ADDRESS, _Devices.GetItem(position).Split('\n').Last());
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
