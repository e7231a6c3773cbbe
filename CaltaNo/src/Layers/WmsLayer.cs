/*
 * A map layer that shows WMS map images as tiles and outlines the layer's extent. `Load` puts a
 * `WmsOfflineTileProvider` (using the app tile cache and 512 x 512 tiles) into tile overlay
 * options and adds them to `Shapes`. It then fetches the layer bounds and, when they are known,
 * adds a closed polyline in a random colour around them. `LoadFromFile` is not supported, and
 * `Clone` is a memberwise copy that shares the same `Shapes` list.
 */
using Android.Graphics;
using Android.Gms.Maps.Model;
using Android.Net;
using SelleTia;
using CaltaNo.General;
using System;

namespace CaltaNo.Layers
{
    class WmsLayer : Layer
    {
        public WmsLayer(IAnalyticsLogger logger) : base(logger)
        {
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        public override bool LoadFromFile(string filePath)
        {
            throw new NotSupportedException();
        }

        public override bool Load(Android.Net.Uri uri, string name)
        {
            WmsOfflineTileProvider wmsTileProvider = new WmsOfflineTileProvider(App.TileCache, uri, name, 512, 512);

            TileOverlayOptions tileOverlayOptions = new TileOverlayOptions();
            tileOverlayOptions.InvokeTileProvider(wmsTileProvider);
            Shapes.Add(tileOverlayOptions); //tileOverlayOptions on map is a TileOverlay instance

            // `GetLayerBounds` runs on a thread-pool task while `.Result` blocks the calling
            // thread until it finishes; a null result means no outline is added.
            LatLngBounds boundingBox = System.Threading.Tasks.Task.Run(() => wmsTileProvider.GetLayerBounds()).Result;
            if (boundingBox != null)
            {
                Color color = Utility.GetRandomColor(100);
                PolylineOptions polyline = new PolylineOptions();
                polyline.InvokeColor(color);
                polyline.InvokeWidth(4);
                // The corners go south-west, north-west, north-east, south-east and back to
                // south-west, so the line closes the rectangle.
                polyline.Add(boundingBox.Southwest);
                polyline.Add(new LatLng(boundingBox.Northeast.Latitude, boundingBox.Southwest.Longitude));
                polyline.Add(boundingBox.Northeast);
                polyline.Add(new LatLng(boundingBox.Southwest.Latitude, boundingBox.Northeast.Longitude));
                polyline.Add(boundingBox.Southwest);
                Shapes.Add(polyline);
            }

            // `Shapes` already holds the tile overlay added above, so this is true once that add
            // has run.
            return Shapes.Count > 0;
        }
    }
}
