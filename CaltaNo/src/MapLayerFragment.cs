/*
 * Runs a dialog for managing map layers. It hosts a checklist of layers and offers a popup menu
 * for adding one, which opens either the system document picker or a WMS dialog; the selected
 * layer can be removed unless it is persistent. The chosen file type is stored before the picker
 * starts and read back when its result arrives, so the matching layer class can be built. The
 * layers live in a static list that survives the dialog: the list is copied from the checklist
 * adapter when saved and pushed back into it when a view is created. When the view is torn down,
 * the target fragment is notified so it can read `Layers`.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CaltaNo.Fragments;
using CaltaNo.General;
using CaltaNo.Layers;
using System.IO;
using System.Linq;
using Uri = Android.Net.Uri;

namespace CaltaNo
{
	public class MapLayerFragment : DialogFragment, IDialogListener
	{
		/// <summary>
		/// Matched in `OnActivityResult` to recognise the document picker's result.
		/// </summary>
		private const int REQUEST_OPEN_FILE = 7;
		private CheckListBoxFragment _CheckListFrag;
		/// <summary>
		/// Static, so the list outlives each dialog instance and each view. `SaveOpenLayers` and
		/// `AddLayer` write it; `LoadOpenLayers` and `Layers` read it.
		/// </summary>
		private static List<Layer> _OpenLayers = new List<Layer>();
		private Button btnAddLayer;
		private Button btnRemoveLayer;
		/// <summary>
		/// Set by the popup menu before the picker opens. It is read both when building the intent
		/// and when the result comes back.
		/// </summary>
		private FileExplorerType _SelectedFileType;
		private IDialogListener _Callback;
		private INotifyUser _Notifier;
		private WmsFragment _WmsFragment;

		public List<Layer> Layers => _OpenLayers;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.map_layer_dialog, container, false);

			// Found through the activity's fragment manager by id, not a child manager.
			// `OnDestroyView` removes it from that manager again.
			_CheckListFrag = (CheckListBoxFragment)Activity.FragmentManager.FindFragmentById(Resource.Id.chkListFrag);
			_Notifier = Activity as INotifyUser;
			((CheckListLayerAdapter)_CheckListFrag.ListAdapter).onLayerCheckChanged += (sender, layer) =>
				_Notifier.MakeToast($"Layer {layer.Name} {(layer.IsEnabled ? "is Enabled" : "is Disabled")}", ToastLength.Short,
					NotificationType.Information);

			btnAddLayer = view.FindViewById<Button>(Resource.Id.btnAddLayer);
			btnAddLayer.Click += (sender, e) =>
			{
				PopupMenu menu = new PopupMenu(Activity, btnAddLayer);
				menu.Inflate(Resource.Menu.popup_file);
				menu.MenuItemClick += (sender2, e2) =>
				{
					// Stays empty for WMS, which opens no picker. If a menu id matches no case,
					// `_SelectedFileType` keeps its previous value, and the branch below follows
					// that older choice.
					var fileFormats = new string[0];
					switch (e2.Item.ItemId)
					{
						case Resource.Id.menu_kml:
							_SelectedFileType = FileExplorerType.KML;
							fileFormats = new[] { MimeTypeMap.Singleton.GetMimeTypeFromExtension("kml") };
							break;

						case Resource.Id.menu_design:
							_SelectedFileType = FileExplorerType.Design_XYZ;
							fileFormats = new[] { MimeTypeMap.Singleton.GetMimeTypeFromExtension("txt") };
							break;

						case Resource.Id.menu_image:
							_SelectedFileType = FileExplorerType.Image;
							// One MIME type per allowed image extension. The picker is opened with
							// multiple selection for images, so the image and its world file
							// arrive together.
							fileFormats = ImageLayer.GetAllowedExtensions().Select(f => MimeTypeMap.Singleton.GetMimeTypeFromExtension(f)).ToArray();
							_Notifier.MakeToast("Please make sure to select both Image and World file", ToastLength.Long, NotificationType.Information);
							break;

						case Resource.Id.menu_raw:
							_SelectedFileType = FileExplorerType.Raw_XYZ;
							fileFormats = new[] { MimeTypeMap.Singleton.GetMimeTypeFromExtension("xyz") };
							break;

						case Resource.Id.menu_design_with_elevation:
							_SelectedFileType = FileExplorerType.Design_XYZC;
							fileFormats = new[] { MimeTypeMap.Singleton.GetMimeTypeFromExtension("txt") };
							break;

						case Resource.Id.menu_wms:
							_SelectedFileType = FileExplorerType.WMS;
							break;
					}

					if (_SelectedFileType == FileExplorerType.WMS)
						OpenWmsDialog();
					else
						OpenFilePickerActivity(fileFormats);
				};
				menu.Show();
			};

			btnRemoveLayer = view.FindViewById<Button>(Resource.Id.btnRemoveLayer);
			// Enabled only by the item-selected handler below, and only for a non-persistent
			// layer.
			btnRemoveLayer.Enabled = false;
			btnRemoveLayer.Click += (sender, e) =>
			{
				System.Console.WriteLine("Removing item at position:" + _CheckListFrag.ListView.CheckedItemPosition);
				// Removes the row at the checked position. The button is then disabled until
				// another selection enables it again.
				_CheckListFrag.RemoveLayer(_CheckListFrag.ListView.CheckedItemPosition);
				btnRemoveLayer.Enabled = false;
			};

			_CheckListFrag.onItemSelected += (sender, e) =>
			{
				System.Console.WriteLine("Event on Item Selected on:" + e);
				var layer = ((CheckListLayerAdapter)_CheckListFrag.ListAdapter).GetItem(e);
				// Persistent layers, such as the built-in WMS layer, keep the button disabled so
				// they cannot be removed.
				btnRemoveLayer.Enabled = (layer != null && !layer.IsPersistent);
			};

			// The cast throws unless the target implements `IDialogListener`. The caller sets the
			// target before `Show`.
			_Callback = (IDialogListener)TargetFragment;
			Dialog.SetTitle("Manage Layers");
			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// Refills the checklist from the static list each time a view is made, so layers added
			// with `AddLayer` while the dialog was closed now appear.
			LoadOpenLayers();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnDestroyView()
		{
			// Saving happens before the checklist is removed, so the static list holds the
			// adapter's final contents when the target reads `Layers`.
			SaveOpenLayers();
			base.OnDestroyView();
			if (_CheckListFrag != null) {
				// The view can be torn down after the activity saved its state, as on a rotation,
				// where Commit would throw.
				FragmentManager.BeginTransaction().Remove(_CheckListFrag).CommitAllowingStateLoss();
				// The target's positive-click handler reads `Layers` from this dialog to refresh
				// the map.
				_Callback.onDialogPositiveClick(this);
			}
		}

		public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
		{
			base.OnActivityResult(requestCode, resultCode, intent);

			if (requestCode == REQUEST_OPEN_FILE) {
				// A null intent means the picker returned nothing, so no layer is added.
				if (intent == null) {
					_Notifier.MakeToast("No file selected", ToastLength.Short, NotificationType.Information);
					return;
				}

				Uri uri;
				Uri uriWorldFile = null;
				// Image picks come back as `ClipData` because multiple selection is on; the other
				// types come back in `Data`.
				if (_SelectedFileType == FileExplorerType.Image) {
					if (!GetSelectedImageFiles(intent.ClipData, out uri, out uriWorldFile))
						return;
				} else {
					uri = intent.Data;
				}

				// Resolves the picked URI to a file path. A null path stops here with a warning
				// toast.
				var fullPath = uri.GetActualFilePath(Context);
				if (fullPath == null){
					_Notifier.MakeToast("Unable to access file", ToastLength.Long, NotificationType.Warning);
					return;
				}

				var fileName = System.IO.Path.GetFileName(fullPath);
				var fileExt = System.IO.Path.GetExtension(fullPath);

				// WMS never reaches this switch, because it goes through the WMS dialog instead of
				// the picker.
				switch (_SelectedFileType) {
					case FileExplorerType.KML:
						_CheckListFrag.AddLayer(new KmlLayer(App.LogAnalytics) {
							Name = fileName, FullName = fullPath, IsEnabled = true,
							Uri = uri
						});
						break;

					case FileExplorerType.Design_XYZ:
						_CheckListFrag.AddLayer(new XyzLayer(App.LogAnalytics) {
							Name = fileName, FullName = fullPath, IsEnabled = true,
							IsRaw = false, Uri = uri
						});
						break;

					case FileExplorerType.Image:
						_CheckListFrag.AddLayer(new ImageLayer(App.LogAnalytics) {
							Name = fileName, FullName = fullPath, IsEnabled = true,
							Uri = uri, UriWorldFile = uriWorldFile
						});
						_Notifier.MakeToast("Image overlay works only with WGS84 LL World file ", ToastLength.Long, NotificationType.Information);
						break;

					case FileExplorerType.Raw_XYZ:
						_CheckListFrag.AddLayer(new XyzLayer(App.LogAnalytics) {
							Name = fileName, FullName = fullPath, IsEnabled = true,
							IsRaw = true, Uri = uri
						});
						break;

					case FileExplorerType.Design_XYZC:
						_CheckListFrag.AddLayer(new XyzpLayer(App.LogAnalytics) {
							Name = fileName, FullName = fullPath, IsEnabled = true, Uri = uri
						});
						break;
				}
				// Saves at once, so the static list already holds the new layer while the dialog
				// is still open.
				SaveOpenLayers();
			}
		}

		public void onDialogPositiveClick(DialogFragment dialog)
		{
			// Only results from the WMS dialog add a layer. Both the display name and the full
			// name are taken from the selected WMS layer.
			if (dialog is WmsFragment) {
				WmsFragment frag = dialog as WmsFragment;
				WmsLayer wmsLayer = new WmsLayer(App.LogAnalytics) {
					Name = frag.SelectedLayer, FullName = frag.SelectedLayer, IsEnabled = true,
					Uri = frag.WmsUri
				};
				_CheckListFrag.AddLayer(wmsLayer);
				SaveOpenLayers();
			}
		}

		public void onDialogNegativeClick(DialogFragment dialog)
		{
		}

		/// <summary>
		/// Writes straight into the static list, not the adapter. The layer shows in the checklist
		/// the next time a view loads the list.
		/// </summary>
		public void AddLayer(Layer layer)
		{
			_OpenLayers.Add(layer);
        }
		private void SaveOpenLayers()
		{
			if (_CheckListFrag != null) {
				Log.Debug("MapLayerFragment", "Saving Open Layers");
				CheckListLayerAdapter adapter = _CheckListFrag.ListAdapter as CheckListLayerAdapter;
				// Cleared and refilled, so the list's order matches the adapter's order.
				_OpenLayers.Clear();
				for (int i = 0; i < adapter.Count; i++) {
					Layer layer = adapter.GetItem(i);
					_OpenLayers.Add(layer);
				}
			}
		}

		private void LoadOpenLayers()
		{
			if (_CheckListFrag != null) {
				CheckListLayerAdapter adapter = _CheckListFrag.ListAdapter as CheckListLayerAdapter;
				// Clearing first keeps a reopened dialog from listing each layer twice.
				adapter.Clear();
				foreach (Layer layer in _OpenLayers)
					adapter.Add(layer);
			}
		}

		private void OpenFilePickerActivity(string[] mimeTypes)
		{
			var fileIntent = new Intent(Intent.ActionOpenDocument);
			fileIntent.AddCategory(Intent.CategoryOpenable);
			fileIntent.SetType("*/*"); // Sets all mime types for selecting in file explorer
			fileIntent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
			if (_SelectedFileType == FileExplorerType.Image)
				fileIntent.PutExtra(Intent.ExtraAllowMultiple, true);

			StartActivityForResult(fileIntent, REQUEST_OPEN_FILE);
		}

		/// <summary>
		/// Succeeds only for exactly two items: one image file and one world file, in either order.
		/// For example, item 0 a world file and item 1 an image takes the second branch and swaps
		/// them. With null data, one or three items, or two images, it shows an error toast and
		/// returns false with both outputs null.
		/// </summary>
		private bool GetSelectedImageFiles(ClipData data, out Uri uriImage, out Uri uriWorldFile)
		{
			uriImage = null;
			uriWorldFile = null;

			//Make sure we only have 2 files selected: an image and its world file, in either order
			if (data != null && data.ItemCount == 2) {
				if (ImageLayer.IsImageFile(data.GetItemAt(0).Uri.GetFileExtension(Context)) &&
					ImageLayer.IsWorldFile(data.GetItemAt(1).Uri.GetFileExtension(Context))) {
					uriImage = data.GetItemAt(0).Uri;
					uriWorldFile = data.GetItemAt(1).Uri;
					return true;

				} else if (ImageLayer.IsImageFile(data.GetItemAt(1).Uri.GetFileExtension(Context)) && 
				           ImageLayer.IsWorldFile(data.GetItemAt(0).Uri.GetFileExtension(Context))) {
					uriImage = data.GetItemAt(1).Uri;
					uriWorldFile = data.GetItemAt(0).Uri;
					return true;
				}
			}
			_Notifier.MakeToast("Please select pair of overlay image and respective world file", ToastLength.Long, NotificationType.Error);
			return false;
		}

		private void OpenWmsDialog()
		{
			// Reuses one WMS dialog instance. The target is set on every show, so its positive
			// click returns here and adds a `WmsLayer`.
			_WmsFragment = _WmsFragment ?? new WmsFragment();
			_WmsFragment.SetTargetFragment(this, 0);
			_WmsFragment.Show(this.FragmentManager, "WmsLayerFragment");
		}
	}
}
