/*
 * Keeps the set of layers shown on a GoogleMap in step with a requested list, matching layers by
 * FullName. A new layer is loaded, its shape options are swapped for the objects the map returns,
 * and the camera moves to its bounds. An existing layer only has its shape visibility synced.
 * Removal takes shapes off the map before dropping the layer from the list. Map must be set before
 * adding, because a layer enters the collection only once its shapes reach the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelleTia;

using Android.OS;
using SelleTia.Serialization;
using CaltaNo;

using System.Xml.Serialization;
using Android.Util;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace CaltaNo
{
    public class LayerManager : ICollection<Layer>
    {
        List<Layer> _Layers;
        GoogleMap _Map;

        public LayerManager()
        {
            _Layers = new List<Layer>();
        }

        #region Properties
        public GoogleMap Map
        {
            get
            {
                return _Map;
            }
            set
            {
                _Map = value;
            }
        }
        #endregion

        /// <summary>
        /// Makes the collection match newLayers by FullName. For example, with layers A and B and
        /// newLayers {B, C}: B gets a visibility sync, C is loaded, then A is removed. The index
        /// only advances when nothing is removed, because Remove shifts later layers down.
        /// </summary>
        public void Update(List<Layer> newLayers)
        {
            foreach (var f in newLayers)
            {
                Add(f);
            }

            int j = 0;
            while (j < Count)
            {
                var f = this.ElementAt(j);
                if (newLayers.FindIndex(l => l.FullName == f.FullName) == -1)
                {
                    Remove(f);
                }
                else
                {
                    j++;
                }
            }
        }

        #region ICollection
        public void Add(Layer item)
        {
            Layer layer = null;
            // An existing layer with the same FullName is neither reloaded nor replaced; only its
            // visibility is handled.
            if ((layer = GetLayer(item.FullName)) != null)
            {
                var enabled = layer.IsEnabled;
                // Visibility is read from the first shape; a layer with no shapes keeps its own.
                var sh = layer.Shapes.FirstOrDefault();
                enabled = sh is Polyline ? (sh as Polyline).Visible : enabled;
                enabled = sh is Circle ? (sh as Circle).Visible : enabled;
                enabled = sh is Polygon ? (sh as Polygon).Visible : enabled;
                enabled = sh is GroundOverlay ? (sh as GroundOverlay).Visible : enabled;
                enabled = sh is TileOverlay ? (sh as TileOverlay).Visible : enabled;

                // Shapes change only when the stored IsEnabled differs from the first shape's
                // visibility. Each shape then takes item's IsEnabled, and a shape of any other
                // type throws.
                if (layer.IsEnabled != enabled)
                {
                    foreach (var shape in layer.Shapes)
                    {
                        if (shape is Polyline)
                        {
                            (shape as Polyline).Visible = item.IsEnabled;
                        }
                        else if (shape is Polygon)
                        {
                            (shape as Polygon).Visible = item.IsEnabled;
                        }
                        else if (shape is Circle)
                        {
                            (shape as Circle).Visible = item.IsEnabled;
                        }
                        else if (shape is GroundOverlay)
                        {
                            (shape as GroundOverlay).Visible = item.IsEnabled;
                        }
                        else if (shape is TileOverlay)
                        {
                            (shape as TileOverlay).Visible = item.IsEnabled;
                        }
                        else
                        {
                            throw new NotSupportedException("This Shape type is not Supported");
                        }
                    }
                }
            }
            else
            {
                Log.Debug("LayerManager", "Adding new Layer {0}", item.FullName);
                // Load fills Shapes with options. AddShapes returns the map objects, which replace
                // those options so that later visibility changes and removal act on what is drawn.
                if (item.Load(item.Uri, item.Name))
                {
                    if (_Map != null)
                    {
                        var shapesRef = _Map.AddShapes(item.Shapes);
                        item.Shapes.Clear();
                        item.Shapes.AddRange(shapesRef);
                        _Layers.Add(item);

                        // Zero padding fits the camera exactly to the bounds of the new layer's
                        // shapes.
                        var update = CameraUpdateFactory.NewLatLngBounds(item.Shapes.ToGmapBounds(), 0);
                        _Map.MoveCamera(update);
                    }
                }
            }
        }

        public void Clear()
        {
            // Only the list is emptied; shapes already on the map stay drawn.
            _Layers.Clear();
        }

        public bool Contains(Layer item)
        {
            return _Layers.Contains(item);
        }

        public void CopyTo(Layer[] array, int arrayIndex)
        {
            _Layers.CopyTo(array, arrayIndex);
        }

        public bool Remove(Layer item)
        {
            // Unlike Add, shapes of other types are skipped here without an error. The item's
            // shapes come off the map even when the item is not in the collection.
            foreach (var shape in item.Shapes)
            {
                if (shape is Polyline)
                {
                    (shape as Polyline).Remove();
                }
                else if (shape is Polygon)
                {
                    (shape as Polygon).Remove();
                }
                else if (shape is Circle)
                {
                    (shape as Circle).Remove();
                }
                else if (shape is GroundOverlay)
                {
                    (shape as GroundOverlay).Remove();
                }
                else if (shape is TileOverlay)
                {
                    (shape as TileOverlay).Remove();
                }
            }
            return _Layers.Remove(item);
        }

        #region Properties
        public int Count
        {
            get
            {
                return _Layers.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        #endregion

        #endregion

        #region IEnumerable
        public IEnumerator<Layer> GetEnumerator()
        {
            return _Layers.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Layers.GetEnumerator();
        }
        #endregion


        private Layer GetLayer(string layerPath)
        {
            // Returns the first layer whose FullName matches exactly, or null.
            return _Layers.Find(l => l.FullName == layerPath);
        }
    }
}
