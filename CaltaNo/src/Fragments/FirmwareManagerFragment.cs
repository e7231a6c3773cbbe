/*
 * Provides a dialog for choosing a controller firmware build and telling the controller to install
 * it. On resume, the firmware list is loaded from a local cache through FirmwareTempSerializer,
 * and it falls back to FirmwareUpdateService when nothing is cached. The Refresh button fetches
 * the list again and re-caches it. Choosing an item in the spinner records that build's download
 * URL and version. The Update button then sends the access point credentials followed by an update
 * command through the host activity's comm service. The host activity must implement IWifiable,
 * because OnCreateView casts to it, and its connect and disconnect events switch the Update button
 * on and off.
 */
using System.Linq;
using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CalmeRo.Comm;
using SelleTia;
using CaltaNo.Models;
using CaltaNo.Serialization;
using CaltaNo.Comms;
using Android.Content;
using System;
using System.Threading.Tasks;

namespace CaltaNo.Fragments
{
    public class FirmwareManagerFragment : DialogFragment
    {
        private Firmware[] _firmwares;
        private FirmwareUpdateService _firmwareService;
        private IControllerCommService _WifiService;
        private Spinner _spinner;
        private Button _btnUpdateController;
        private INotifyUser _notifier;
        private FirmwareTempSerializer _serializer = new FirmwareTempSerializer();
        /// <summary>
        /// This is set by the caller before the view is created, and OnCreateView shows it as the
        /// installed version.
        /// </summary>
        public string VersionInstalled { get; set; }
        /// <summary>
        /// These hold the values sent with UpdateController. They stay empty until the spinner
        /// reports a selection.
        /// </summary>
        private string _updateUrl = string.Empty;
        private string _updateVersion = string.Empty;
        public FirmwareManagerFragment() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.FragmentFirmwareDialog, container, false);

            // Uses an "as" cast, so toasts depend on the host activity also implementing
            // INotifyUser.
            _notifier = Activity as INotifyUser;

            var btnRefresh = view.FindViewById<Button>(Resource.Id.btnReferesh);
            btnRefresh.Click += btnRefresh_Click;

            _btnUpdateController = view.FindViewById<Button>(Resource.Id.btnUpdateController);
            _btnUpdateController.Click += btnUpdateController_Click;
            _spinner = view.FindViewById<Spinner>(Resource.Id.firmware_spinner);
            _spinner.ItemSelected += spinner_ItemSelected;
            view.FindViewById<TextView>(Resource.Id.txFirmwareVersion).Text = VersionInstalled;
            Dialog.SetTitle("Firmware Manager");

            _firmwareService = new FirmwareUpdateService();

            // The host activity's Service is the channel the update commands go through. The
            // handlers attached here are removed again in OnDestroyView.
            var connectionService = ((IWifiable)Activity);
            connectionService.OnWifiConnected += OnDeviceConnected;
            connectionService.OnWifiDisconnected += OnDeviceDisconnected;
            _WifiService = connectionService.Service;

            return view;
        }
        public async override void OnResume()
        {
            base.OnResume();

            // The cached list wins whenever Deserialize returns non-null. A network fetch happens
            // only when the cache read gives null, which includes a failed read.
            _firmwares = GetStoredFirmwares() ?? (await GetUpdatedFirmwares());

            UpdateFirmwareDropdown();

            // The Update button needs both a comm service and the UseSyneLiaController setting.
            if (_WifiService != null && App.UseSyneLiaController)
                _btnUpdateController.Enabled = true;
            else
                _btnUpdateController.Enabled = false;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            var connectionService = ((IWifiable)Activity);
            connectionService.OnWifiConnected -= OnDeviceConnected;
            connectionService.OnWifiDisconnected -= OnDeviceDisconnected;
        }

        private void btnUpdateController_Click(object sender, EventArgs e)
        {
            if (_WifiService != null && App.UseSyneLiaController)
            {
                var SSID = App.AccessPointSSID;
                var password = App.AccessPointPassword;

                // Rejects empty credentials, and also credentials still equal to the default SSID
                // or password resources, because the controller must join a real access point to
                // download the update.
                if (SSID == Resources.GetString(Resource.String.pref_alrenoDefaultSsid) || string.IsNullOrEmpty(SSID)
                    || password == Resources.GetString(Resource.String.pref_alrenoDefaultPassword) || string.IsNullOrEmpty(password))
                {
                    _notifier.MakeToast("Please make sure to update the Wifi 'SSID' and 'Password' under settings to your nearest access point/router.", ToastLength.Long, NotificationType.Error);
                    return;
                }
                else
                {
                    // Order matters here: the access point command goes first, then the thread
                    // waits 400 ms, then the update command carries the URL and version recorded
                    // by spinner_ItemSelected.
                    _WifiService.SendCommand(ControllerCommand.ConnectAccessPoint, SSID, password);
                    Task.Delay(400).Wait();
                    _WifiService.SendCommand(ControllerCommand.UpdateController, _updateUrl, _updateVersion);
                }
            }
        }

        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            var firmwares = await GetUpdatedFirmwares();
            // An empty or failed fetch leaves the current list and dropdown unchanged.
            // GetUpdatedFirmwares has already shown the failure toast.
            if (firmwares != null && firmwares.Length > 0)
            {
                _firmwares = firmwares;
                UpdateFirmwareDropdown();
                _notifier.MakeToast("Firmware list updated", ToastLength.Short, NotificationType.Information);
            }
        }

        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position >= 0)
            {
                // The position indexes _firmwares directly, which works because
                // UpdateFirmwareDropdown builds the items in the same order as that array.
                _updateUrl = _firmwareService.GetUpdateUrl(_firmwares[e.Position].Id);
                _updateVersion = _firmwares[e.Position].Version.ToString();
            }
        }

        private async Task<Firmware[]> GetUpdatedFirmwares()
        {
            try
            {
                var firmwares = await _firmwareService.GetFirmwares();
                // Only non-empty results are cached, so an empty response never overwrites a
                // stored list.
                if (firmwares != null && firmwares.Length > 0)
                    _serializer.Serialize(firmwares);
                return firmwares;
            }
            catch (System.Exception)
            {
                _notifier.MakeToast("Unable to fetch latest updates, device may not be connected to internet.", ToastLength.Long, NotificationType.Warning);
                // On failure an empty array is returned rather than null, so callers still get a
                // list they can bind.
                return new Firmware[0];
            }

        }

        private Firmware[] GetStoredFirmwares()
        {
            try
            {
                return _serializer.Deserialize();
            }
            catch (System.Exception)
            {
                _notifier.MakeToast("Unable to access stored data", ToastLength.Short, NotificationType.Warning);
                // Returning null is what makes OnResume fall back to fetching from the network.
                return null;
            }
        }

        private void UpdateFirmwareDropdown()
        {
            // Each label is the version, a dash, and then the creation date in parentheses,
            // formatted as day/abbreviated month/two-digit year.
            var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, _firmwares.Select(f => f.Version.ToString() + " - (" + f.CreatedOn.ToString("dd/MMM/yy") + ")").ToArray());
            _spinner.Adapter = adapter;
        }

        private void OnDeviceConnected(object sender, EventArgs e)
        {
            // Unlike OnResume, this decision rests only on the UseSyneLiaController setting.
            if (App.UseSyneLiaController)
            {
                _btnUpdateController.Enabled = true;
            }
            else
            {
                _btnUpdateController.Enabled = false;
            }
        }

        private void OnDeviceDisconnected(object sender, EventArgs e)
        {
            _btnUpdateController.Enabled = false;
        }
    }
}
