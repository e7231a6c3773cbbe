/*
 * Shows a Google map driven by NMEA fixes. `OnResume` creates the map fragment once; `OnMapReady`
 * then makes this fragment the map's location source, resets the shared layer manager, creates the
 * track segment and adds the built-in WMS layer. Fixes are throttled to one per 400 ms and posted
 * to the main context. There they move the location dot and, when locked, the camera. The layer
 * dialog targets this fragment; when it closes, its layers go to the layer manager, and XYZ or
 * XYZP layers may prompt for an interpolation that is handed to the activity. Drawn objects are
 * recorded in a list so `Clear` can remove them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Location;
using SelleTia;
using SelleTia.Interpolation;
using CaltaNo.Layers;
using Log = Android.Util.Log;
using System.Globalization;

namespace CaltaNo
{
	public class MapModeFragment : Fragment, IPreference, ILocationSource, IOnMapReadyCallback, IDialogListener, IMap
	{
		private GoogleMap _Map;
		private Nmea _Nmea;
		private Button btnManageLayer;
		/// <summary>
		/// Static and shared across instances. `OnMapReady` clears it and binds it to the new map.
		/// </summary>
		private static LayerManager _LayerMgr = new LayerManager();
		private ILocationSourceOnLocationChangedListener _SourceListener;
		private Coordinates _CurrentPosition;
		/// <summary>
		/// One dialog instance is reused for every show. Its `Layers` is the dialog's static list.
		/// </summary>
		private MapLayerFragment _MapLayerFrag = new MapLayerFragment();
		private MapFragment _MapFragment;
		/// <summary>
		/// Holds markers, circles, polylines and polygons added here, so `Clear` can remove them.
		/// It is also handed to `TrackSegment`.
		/// </summary>
		private List<object> _MapObjects = new List<object>();
		private CheckBox chkMapLock;
		/// <summary>
		/// Makes the zoom to level 20 happen only on the first locked camera update.
		/// </summary>
		private bool _StartUpCentre = false;
		/// <summary>
		/// Caches one bitmap descriptor per resource id, so each icon is loaded once.
		/// </summary>
		private Dictionary<int, BitmapDescriptor> _Icons = new Dictionary<int, BitmapDescriptor>();
		/// <summary>
		/// The XYZ or XYZP layer the user last chose to implement. It stops the same layer from
		/// prompting again.
		/// </summary>
		private Layer _LyrInterpolated;
        /// <summary>
        /// Its value is replaced in `OnCreateView` with twice `_MapOffset`; for an interval of 5 it
        /// becomes 10. Its unit stays as constructed.
        /// </summary>
        private Distance _MaxOffset = new Distance(25, App.SemiMajorUnit);
        private Distance _MapOffset = new Distance(0,  App.SemiMajorUnit);

        public void LoadPreferences()
		{
			// Replaces the constructed zero offset with the preference value. This must run before
			// `_MaxOffset` is derived from it.
			_MapOffset = App.MapMarkerInterval;
        }

		#region ILocationSource

		public void Activate(ILocationSourceOnLocationChangedListener listener)
		{
			// The map calls this after `SetLocationSource`. `UpdateMap` forwards fixes only while
			// a listener is held.
			_SourceListener = listener;
		}

		public void Deactivate()
		{
			_SourceListener = null;
		}

		#endregion

		#region IMap

		/// <summary>
		/// Started in `OnCreateView` and used by `Nmea_OnNmeaData` to throttle map updates.
		/// </summary>
		private Stopwatch _GnssUpdateWatch;
		/// <summary>
		/// Created only in `OnMapReady`, so the single-point `DrawTrack` and `Clear` depend on the
		/// map being ready.
		/// </summary>
		private TrackSegment _trackSegment;

		public void FlyTo(Coordinates position, float zoomLevel)
		{
			var p = position.ToLatLng();
			var cameraUpdate = CameraUpdateFactory.NewLatLngZoom(p, zoomLevel);
			_Map.MoveCamera(cameraUpdate);
		}

		public void DrawWideTrack(List<Coordinates> position, Color color)
		{
			// A fixed 10 ft wide strip, giving 5 ft on each side of the centre line.
			Distance halfWidth = new Distance(10, DistanceUnits.Feet) / 2;
			// Only the first two points are used, so the list needs at least two entries.
			var start = position.First();
			var end = position.ElementAt(1);
			var heading = GeoUtils.GetHeading(start,end);
			// Corners are offset perpendicular to the travel heading: heading minus 90 degrees for
			// the left side, plus 90 for the right.
			var leftStart = GeoUtils.GetDestination(start, halfWidth, GeoUtils.AddOffSetToHeading(heading, -90));
			var rightStart = GeoUtils.GetDestination(start, halfWidth, GeoUtils.AddOffSetToHeading(heading, 90));
			var leftEnd = GeoUtils.GetDestination(end, halfWidth, GeoUtils.AddOffSetToHeading(heading, -90));
			var rightEnd = GeoUtils.GetDestination(end, halfWidth, GeoUtils.AddOffSetToHeading(heading, 90));

			var options = new PolygonOptions();
			options.InvokeFillColor((int) color);
			options.InvokeStrokeWidth(2);
			options.InvokeStrokeColor((int) color);
			options.InvokeZIndex(5);
			// The corners are added in perimeter order: left start, right start, right end, left
			// end. This keeps the polygon from crossing itself.
			options.Add(leftStart.ToLatLng(), rightStart.ToLatLng(), rightEnd.ToLatLng(), leftEnd.ToLatLng());
			var polygon = _Map.AddPolygon(options);
			_MapObjects.Add(polygon);

			var bounds = new LatLngBounds.Builder();
			foreach (var point in polygon.Points) {
				bounds.Include(point);
			}
			// Fits the camera to the strip's corners with no padding.
			var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(bounds.Build(), 0);
			_Map.MoveCamera(cameraUpdate);
		}

		public void DrawTrack(Coordinates position, Android.Graphics.Color color)
		{
			_trackSegment.Add(position, color);
		}

		public void DrawMarker(string title, string description, Coordinates position, float rotation, int resourceId)
		{
			BitmapDescriptor icon;
			if (_Icons.ContainsKey(resourceId)) {
				icon = _Icons[resourceId];
			} else {
				icon = BitmapDescriptorFactory.FromResource(resourceId);
				_Icons.Add(resourceId, icon);
			}

			DrawMarker(title, description, position, rotation, icon);
		}

		/// <summary>
		/// The options are filled on a pool thread. `AddMarker` runs after the await, on the
		/// caller's synchronization context when there is one.
		/// </summary>
		public async void DrawMarker(string title, string description, Coordinates position, float rotation, BitmapDescriptor icon)
		{
			// Before `OnMapReady`, markers are dropped rather than queued.
			if (_Map == null)
				return;

			var markerOpts = new MarkerOptions();
			await Task.Run(() => {
				markerOpts.SetTitle(title);
				markerOpts.SetSnippet(description);
				markerOpts.SetPosition(new LatLng(position.Latitude, position.Longitude));
				markerOpts.SetRotation(rotation);
				markerOpts.SetIcon(icon);
				markerOpts.Anchor(0.5f, 0.5f);
				markerOpts.Flat(false);
			});
			var m = _Map.AddMarker(markerOpts);
			_MapObjects.Add(m);
		}

		public void DrawTrack(List<Coordinates> coordinates, Android.Graphics.Color color)
		{
			var options = new PolylineOptions();
			options.InvokeColor((int) color);
			foreach (var c in coordinates) {
				var p = new LatLng(c.Latitude, c.Longitude);
				options.Add(p);
			}
			_MapObjects.Add(_Map.AddPolyline(options));
		}

		public void ClearMarkers()
		{
			Clear();
		}

		public void Clear()
		{
			// Each recorded object of a known map type is removed from the map; entries of any
			// other type are skipped.
			foreach (var o in _MapObjects) {
				if (o is Marker) {
					(o as Marker).Remove();
				} else if (o is Circle) {
					(o as Circle).Remove();
				} else if (o is Polyline) {
					(o as Polyline).Remove();
				} else if (o is Polygon) {
					(o as Polygon).Remove();
				}
			}
			_MapObjects.Clear();
			// The track segment is cleared as well, so drawn tracks disappear along with the
			// markers.
			_trackSegment.Clear();
		}

		#endregion

		#region IOnMapReadyCallback

		public void OnMapReady(GoogleMap googleMap)
		{
			_Map = googleMap;
			if (_Map != null) {
				EnableLocation();
				_Map.SetLocationSource(this);
				_Map.UiSettings.ZoomControlsEnabled = true;
				_Map.UiSettings.MapToolbarEnabled = true;
				_Map.MapType = GoogleMap.MapTypeHybrid;
				Log.Debug(MainActivity2.TAG, "Setup: Map Initialized");
				// Both the layer manager and the dialog's static layer list restart empty with
				// each new map, then the built-in layer is added back.
				_LayerMgr.Clear();
				_MapLayerFrag.Layers.Clear();
				_LayerMgr.Map = _Map;
				_trackSegment = new TrackSegment(_Map, _MapObjects, _MaxOffset, App.SwathWidth);
				AddDefaultWmsLayers();
			} else {
				(Activity as INotifyUser).MakeToast("Failed to Initialize Map", ToastLength.Long, NotificationType.Error);
			}
		}

		#endregion

		#region IDialogListener

		public void onDialogPositiveClick(DialogFragment dialog)
		{
			MapLayerFragment frag = dialog as MapLayerFragment;
			// `frag.Layers` is the dialog's static list, freshly saved from its checklist.
			OnOpenLayersChanged(frag.Layers);
		}

		public void onDialogNegativeClick(DialogFragment dialog)
		{
		}

		#endregion

		#region Android Fragment

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.MapMode, container, false);
			// Runs before `_MaxOffset` is derived from `_MapOffset` further down.
			LoadPreferences();

			btnManageLayer = view.FindViewById<Button>(Resource.Id.btnManageLayers);
			btnManageLayer.Click += (sender, e) => {
				// The target is set so that the dialog's `OnDestroyView` calls
				// `onDialogPositiveClick` here.
				_MapLayerFrag.SetTargetFragment(this, 0);
				_MapLayerFrag.Show(FragmentManager, "MapLayer");
			};

			chkMapLock = view.FindViewById<CheckBox>(Resource.Id.chkMapLock);
			chkMapLock.CheckedChange += (sender, e) => {
				if (e.IsChecked)
					(Activity as INotifyUser).MakeToast("Locks the map to the current zoom level and follows GPS", ToastLength.Short, NotificationType.Information);
			};

			// The activity must implement `INmeaable` and `IBluetoothable`; the `as` casts are
			// used without a null check.
			_Nmea = (Activity as INmeaable).Nmea;
			_Nmea.OnNmeaData += Nmea_OnNmeaData;

			var blueToothEnabled = Activity as IBluetoothable;
			blueToothEnabled.OnBlueToothConnected += (sender, e) => {
			};
			blueToothEnabled.OnBlueToothDisconnected += (sender, e) => {
			};
			// For example, a marker interval of 5 gives a maximum offset value of 10.
			_MaxOffset.Value = (double)(_MapOffset*2);


			_GnssUpdateWatch = Stopwatch.StartNew();
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			SetUpMap();
		}

		public override void OnDestroyView()
		{
			// A recreated view subscribes again, so this one lets go of the fixes.
			_Nmea.OnNmeaData -= Nmea_OnNmeaData;
			base.OnDestroyView();
		}
		#endregion

		public void EnableLocation()
		{
			// From API 23 on, the map location layer is enabled only when fine location is
			// granted. Below that, permissions are granted at install.
			if ((int)Build.VERSION.SdkInt >= 23) { //Marshmallow
				if (Activity.CheckSelfPermission("android.permission.ACCESS_FINE_LOCATION") == Permission.Granted) {
					// Disabled location services only trigger a warning; the location layer is
					// still enabled.
					if (!LocationManagerCompat.IsLocationEnabled(Application.Context.GetSystemService("location") as LocationManager))
						(Activity as INotifyUser).MakeToast("Location services must be Enabled!",  ToastLength.Long, NotificationType.Warning);

					_Map.MyLocationEnabled = true;
				}
			} else {
				_Map.MyLocationEnabled = true;
			}
		}

		private void Nmea_OnNmeaData(object source, NmeaEventArgs e)
		{
			// At most one update every 400 ms. Fixes that arrive sooner are dropped, not queued,
			// and the watch restarts even when a fix has no GPS data.
			if (_GnssUpdateWatch.ElapsedMilliseconds >= 400) {
				if (e.GpsData != null) {
                    // Posting runs `UpdateMap` on the application's main context, where the map is
                    // updated.
                    Android.App.Application.SynchronizationContext.Post(o => UpdateMap(e.GpsData), null);
				}
				_GnssUpdateWatch.Restart();
			}
		}

		private void UpdateMap(GPSData gpsData)
		{
			try {
				if (_SourceListener != null) {
					// Course is parsed with the invariant culture, so a value like "12.5" reads
					// the same in every locale.
					var location = new Location("") {
						Latitude = gpsData.Position.Latitude,
						Longitude = gpsData.Position.Longitude,
						Altitude = gpsData.Position.Altitude.ConvertTo(DistanceUnits.Meters),
						Bearing = (float)Convert.ToDouble(gpsData.Course, CultureInfo.InvariantCulture)
					};
					_SourceListener.OnLocationChanged(location);

					// In lock mode, the camera keeps its zoom and tilt, turns its bearing to the
					// course and recentres on the fix.
					if (chkMapLock.Checked) {
						CameraPosition c = _Map.CameraPosition;
						// The position is read-only, so a new one takes the course. Throws if
						// Course is not numeric; the catch below logs it and the update is skipped.
						c = new CameraPosition(c.Target, c.Zoom, c.Tilt, float.Parse(gpsData.Course, CultureInfo.InvariantCulture));
						CameraUpdate cu = CameraUpdateFactory.NewCameraPosition(c);
						_Map.MoveCamera(cu);
						if (!_StartUpCentre) {
							_Map.MoveCamera(CameraUpdateFactory.ZoomTo(20));
							_StartUpCentre = true;
						}
						_Map.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(gpsData.Position.Latitude, gpsData.Position.Longitude)));
					}
				}
			} catch (Exception ex) {
				App.LogAnalytics.LogException(ex, new Dictionary<string, string> { { "Where", "Updating Map" } });
			}
			// The current position is recorded even when no listener is set or the update threw.
			_CurrentPosition = gpsData.Position;
		}

		private void SetUpMap()
		{
			// Creates the map fragment only once. `GetMapAsync` later calls `OnMapReady` on this
			// fragment.
			if (_Map == null && _MapFragment == null) {
				_MapFragment = MapFragment.NewInstance();
				var trans = FragmentManager.BeginTransaction();
				trans.Add(Resource.Id.MapFragment, _MapFragment);
				trans.Commit();
				if (_MapFragment != null)
					_MapFragment.GetMapAsync(this);
				else
					(Activity as INotifyUser).MakeToast("Failed to Setup Map", ToastLength.Long, NotificationType.Error);
			}
		}

		private void OnOpenLayersChanged(List<Layer> openLayers)
		{
			try {
				Log.Debug("MapModeFragment", "Updating Layers");
				// The layer manager is updated first; then each layer is checked for surface data.
				_LayerMgr.Update(openLayers);

				foreach (var layer in openLayers) {
					// A non-raw XYZ layer prompts the user unless it is already the implemented
					// one. Only the "Yes" choice, on the negative button, implements it.
					if (layer is XyzLayer) {
						if (!((XyzLayer)layer).IsRaw) {
							if (_LyrInterpolated != layer) {
								AlertDialog.Builder prompt = new AlertDialog.Builder(Activity);

								prompt.SetTitle("Action?");
								prompt.SetMessage("XYZ survey file detected, would like to implement?");

								prompt.SetPositiveButton("No", (a, b) => { });
								prompt.SetNegativeButton("Yes", (a, b) => {
									_LyrInterpolated = layer;
									(Activity as ISlopeHandler).ImplementSlope(
										new WeightedInterpolation(((XyzLayer)layer).Points, 12, -1,2, 6));
								});
								prompt.Show();
							}
						} else {
							(Activity as ISlopeHandler).OverrideSurvey(((XyzLayer) layer).Points);
						}

					} else if (layer is XyzpLayer) {
						if (_LyrInterpolated != layer) {
							AlertDialog.Builder prompt = new AlertDialog.Builder(Activity);

							prompt.SetTitle("Action needed!");
							prompt.SetMessage("XYZP design file detected, how would you like to implement?");

							prompt.SetNeutralButton("Cancel", (a, b) => { });
							prompt.SetPositiveButton("Manual-Nudge", (a, b) => {
                                _LyrInterpolated = layer;
								(Activity as ISlopeHandler).ImplementSlope(new WeightedInterpolation(((XyzpLayer)layer).Points, 12, -1, 2, 6));
							});
							prompt.SetNegativeButton("Auto-Nudge", (a, b) => {
                                _LyrInterpolated = layer;
                                // Auto nudge passes the proposed elevations as a single row of
                                // weights.
                                XyzpLayer lyr = (XyzpLayer)layer;
								(Activity as ISlopeHandler).ImplementSlope(new GridInterpolationMultiWeight(lyr.Points,
									new double[][] {lyr.ProposedElevation.Select(p => p.Value).ToArray()}));
							});
							prompt.Show();
						}
					}
				}
			} catch (Exception ex) {
				App.Notifier.MakeToast("Unable to Load Layer", ToastLength.Long, NotificationType.Error);
				App.LogAnalytics.LogException(ex, null);
			}
		}

		private void AddDefaultWmsLayers()
		{
			// add custom urls here; the built-in layer's server can be set in the preferences
			var uri = Android.Net.Uri.Parse(Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(App.Context).GetString("pref_WmsServerUrl", "https://gis.example/geoserver/ows"));
			var FullName = "CaltaNo_IDM";
			WmsLayer wmsLayer = new WmsLayer(App.LogAnalytics) {
				Name = FullName, FullName = FullName, IsEnabled = true,
				Uri = uri, IsPersistent = true
			}; //used to identify its fixed one
			// Goes straight into the dialog's static list; the next call pushes that list to the
			// layer manager.
			_MapLayerFrag.AddLayer(wmsLayer);
			OnOpenLayersChanged(_MapLayerFrag.Layers);
		}
	}
}
