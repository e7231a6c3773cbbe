/*
 * Provides a dialog for picking a WMS map layer, either from a live server or from the offline
 * tile cache. A ViewSwitcher shows the online page as child 0 and the offline page as child 1, and
 * two toggle buttons switch between them. On the online page, the user enters a server URL and Go
 * queries the server for its layer names. When that query returns any names, the URL is added to a
 * saved set that feeds the autocomplete list. Add Layer stores the chosen name in SelectedLayer,
 * notifies the target fragment through IDialogListener and closes the dialog. That fragment then
 * reads SelectedLayer and WmsUri from this instance.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CaltaNo.General;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.XPath;
using Uri = Android.Net.Uri;

namespace CaltaNo.Fragments
{
    public class WmsFragment : DialogFragment
    {
        /// <summary>
        /// This is the shared preference key under which known server URLs are kept as a string
        /// set.
        /// </summary>
        const string Pref_key_WmsServers = "PREF_WMS_SERVERS";

        Button btnWmsGo, btnWmsClear, btnWmsClose, btnWmsAddLayer;
        ToggleButton btnToggleWmsOnline, btnToggleWmsOffline;
        Button btnDeleteCache;
        AutoCompleteTextView edtWmsServer;
        Spinner spnOnlineLayers;
        Spinner spnOfflineLayers;
        ViewSwitcher vwsWms;

        IDialogListener _dialogCallback;
        /// <summary>
        /// The fetched names are kept here so that OnResume can refill the online spinner.
        /// </summary>
        IEnumerable<string> _onlineLayerNames;
        IEnumerable<string> _offlineLayerNames;

        /// <summary>
        /// This property is set only after Go parses a non-blank URL, and it keeps the last parsed
        /// value.
        /// </summary>
        public Uri WmsUri { get; private set; }
        public string SelectedLayer { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_wms_layout, container, false);
            Dialog.SetTitle("Add WMS Layer");


            var pref = PreferenceManager.GetDefaultSharedPreferences(App.Context);

            // The target fragment must implement IDialogListener, or this cast throws while the
            // view is being created.
            _dialogCallback = (IDialogListener)TargetFragment;
            /////////WMSLAYOUT
            vwsWms = view.FindViewById<ViewSwitcher>(Resource.Id.vwsWms);

            btnWmsGo = view.FindViewById<Button>(Resource.Id.btnWmsGo);
            btnWmsGo.Click += BtnWmsGo_Click;

            btnWmsClear = view.FindViewById<Button>(Resource.Id.btnWmsClear);
            // The cleared spinner is only cleared visually, because _onlineLayerNames is left as
            // it was. As a result, OnResume refills the spinner from the earlier server's names.
            btnWmsClear.Click += (sender, e) => {
                edtWmsServer.Text = string.Empty;
                UpdateOnlineLayersSpinner(null);
            };

            btnWmsClose = view.FindViewById<Button>(Resource.Id.btnWmsClose);
            btnWmsClose.Click += (sender, e) => { Dismiss(); };

            btnWmsAddLayer = view.FindViewById<Button>(Resource.Id.btnWmsAddLayer);
            btnWmsAddLayer.Click += BtnWmsAddLayer_Click;

            /////OfflineWms
            btnToggleWmsOnline = view.FindViewById<ToggleButton>(Resource.Id.btnToggleWmsOnline);
            btnToggleWmsOnline.Click += (sender, e) => {
                // The inner assignment forces this button back to checked even when the click
                // unchecked it, and the outer assignment unchecks the other toggle. As a result,
                // exactly one of the two toggles stays checked.
                btnToggleWmsOffline.Checked = !(btnToggleWmsOnline.Checked = true);
                vwsWms.DisplayedChild = 0;
            };

            btnToggleWmsOffline = view.FindViewById<ToggleButton>(Resource.Id.btnToggleWmsOffline);
            btnToggleWmsOffline.Click += (sender, e) => {
                btnToggleWmsOnline.Checked = !(btnToggleWmsOffline.Checked = true);
                vwsWms.DisplayedChild = 1;
                // The method call is not awaited, so the offline spinner fills in whenever reading
                // the cache completes.
                LoadOfflineLayersFromCache();
            };

            edtWmsServer = view.FindViewById<AutoCompleteTextView>(Resource.Id.edtWmsServer);
            spnOnlineLayers = view.FindViewById<Spinner>(Resource.Id.spnOnlineLayers);
            spnOfflineLayers = view.FindViewById<Spinner>(Resource.Id.spnOfflineLayers);

            btnDeleteCache = view.FindViewById<Button>(Resource.Id.btnDeleteCache);
            btnDeleteCache.Click += (sender, e) => { DeleteAllLayersFromCache(); };

            LoadWmsServers();
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            var window = Dialog.Window;
            var dm = Resources.DisplayMetrics;

            // The dialog is sized to the screen minus fixed pixel margins. For example, a
            // 1920×1200 screen gives a 1470×900 dialog.
            window.SetLayout(dm.WidthPixels - 450, dm.HeightPixels - 300);
            window.SetGravity(GravityFlags.Center);

            UpdateOnlineLayersSpinner(_onlineLayerNames);
        }

        private void BtnWmsAddLayer_Click(object sender, EventArgs e)
        {
            // The layer is read from whichever spinner is showing. If that spinner is empty,
            // SelectedLayer keeps the value from an earlier click.
            if (vwsWms.DisplayedChild == 0)
            {
                if (spnOnlineLayers.Count > 0)
                    SelectedLayer = spnOnlineLayers.SelectedItem.ToString();
            }
            else if (spnOfflineLayers.Count > 0)
            {
                SelectedLayer = spnOfflineLayers.SelectedItem.ToString();
            }

            if (string.IsNullOrWhiteSpace(SelectedLayer))
            {
                App.Notifier.MakeToast("Please select a valid Layer", ToastLength.Short, NotificationType.Warning);
                return;
            }

            // The listener is called before Dismiss, so the host can still read SelectedLayer and
            // WmsUri from this instance.
            _dialogCallback.onDialogPositiveClick(this);
            Dismiss();
        }

        private async void BtnWmsGo_Click(object sender, EventArgs e)
        {
            await LoadLayersFromWmsServer();
        }

        private async Task LoadLayersFromWmsServer()
        {
            try
            {
                // Blank input is thrown on purpose so that it lands in the same catch, and shows
                // the same toast, as a URL that fails to parse.
                if (string.IsNullOrWhiteSpace(edtWmsServer.Text))
                    throw new ArgumentOutOfRangeException();

                WmsUri = Uri.Parse(edtWmsServer.Text);
            }
            catch
            {
                App.Notifier.MakeToast("Please provide a valid WMS Server URL", ToastLength.Short, NotificationType.Warning);
                return;
            }

            try
            {
                // The provider is built only to ask the server for its layer list.
                _onlineLayerNames = await new WmsTileProvider(WmsUri, string.Empty, 0, 0).GetLayerNames();
                if (_onlineLayerNames != null && _onlineLayerNames.Count() > 0)
                {
                    UpdateOnlineLayersSpinner(_onlineLayerNames);
                    // A server URL is remembered only when it returned at least one layer.
                    SaveWmsServer(WmsUri.ToString());
                }
                else
                {
                    App.Notifier.MakeToast("No Layers available", ToastLength.Short, NotificationType.Warning);
                }
            }
            catch (XPathException)
            {
                // An XPathException means the server's response could not be read as layer data.
                // Any other failure is reported as a connection error.
                App.Notifier.MakeToast("Unable to Load WMS Data", ToastLength.Long, NotificationType.Error);
            }
            catch (Exception)
            {
                App.Notifier.MakeToast("Error while connecting to WMS Server", ToastLength.Long, NotificationType.Error);
            }
        }

        private async Task LoadOfflineLayersFromCache()
        {
            // This reads layer names from the tile cache directory rather than from a server.
            _offlineLayerNames = await new WmsOfflineTileProvider(App.TileCache, null, string.Empty, 0, 0).GetLayerNames();
            UpdateOfflineLayersSpinner(_offlineLayerNames);
        }

        private void DeleteAllLayersFromCache()
        {
            try {
                // This deletes the whole cache directory recursively. Any failure, including a
                // directory that does not exist, shows the warning toast instead.
                Directory.Delete(App.TileCache, true);
                App.Notifier.MakeToast("All Cached Tiles deleted", ToastLength.Short, NotificationType.Information);
            } catch
            {
                App.Notifier.MakeToast("Unable to delete Cached Tiles", ToastLength.Long, NotificationType.Warning);
            }
        }

        private void UpdateOnlineLayersSpinner(IEnumerable<string> layers)
        {
            // A null or empty list removes the adapter, which leaves the spinner with no items, so
            // Count is 0 in BtnWmsAddLayer_Click.
            if (layers != null && layers.Count() > 0)
            {
                var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, layers.ToArray());
                spnOnlineLayers.Adapter = adapter;
            }
            else
            {
                spnOnlineLayers.Adapter = null;
            }
        }

        private void UpdateOfflineLayersSpinner(IEnumerable<string> layers)
        {
            if (layers != null && layers.Count() > 0)
            {
                var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, layers.ToArray());
                spnOfflineLayers.Adapter = adapter;
            }
            else
            {
                spnOfflineLayers.Adapter = null;
            }
        }

        private void LoadWmsServers()
        {
            // A null default means the autocomplete field has no adapter until at least one server
            // has been saved.
            var wmServers = PreferenceManager.GetDefaultSharedPreferences(App.Context).GetStringSet(Pref_key_WmsServers, null);

            if (wmServers != null)
            {
                var autoCompleteAdapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItemLine, wmServers.ToArray());
                edtWmsServer.Adapter = autoCompleteAdapter;
            }
        }

        private void SaveWmsServer(string newServerUrl)
        {
            var pref = PreferenceManager.GetDefaultSharedPreferences(App.Context);
            var wmServers = pref.GetStringSet(Pref_key_WmsServers, new List<string>());

            // The duplicate check ignores case, so the same address typed in different case is
            // stored only once.
            if (wmServers != null && !wmServers.Contains(newServerUrl, StringComparer.OrdinalIgnoreCase))
            {
                // A new list is written back rather than changing the set that GetStringSet
                // returned, because Android does not allow that returned set to be modified.
                var updatedServers = new List<string>(wmServers);
                updatedServers.Add(newServerUrl);

                var edit = pref.Edit();
                edit.PutStringSet(Pref_key_WmsServers, updatedServers);
                edit.Apply();
            }
        }
    }
}
