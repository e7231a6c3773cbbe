/*
 * Abstract base for map layers that holds identity, display state and the shape objects drawn for
 * the layer. Subclasses supply loading from a Uri or a path, and cloning.
 */
using System;
using System.Collections.Generic;

using Android.Gms.Maps.Model;

using SelleTia;
using CaltaNo;
using Android.Graphics;
using Java.Lang;

namespace CaltaNo
{
    public abstract class Layer : Java.Lang.Object
    {
        #region Fields
        protected IAnalyticsLogger _Logger;
        #endregion

        public Layer(IAnalyticsLogger logger)
        {
            // Every instance, including one made by the copy constructor, gets a fresh GUID, so Id
            // never carries over from a source layer.
            Id = Guid.NewGuid().ToString();
            Shapes = new List<Java.Lang.Object>();
            _Logger = logger;
            IsPersistent = false;
        }
        public Layer(Layer srcLayer) : this(srcLayer._Logger)
        {
            Name = srcLayer.Name;
            FullName = srcLayer.FullName;
            IsEnabled = srcLayer.IsEnabled;
            // The new list holds the same shape objects as the source, so changing one shape
            // affects both layers.
            Shapes.AddRange(srcLayer.Shapes);
            Uri = srcLayer.Uri;
            IsPersistent = srcLayer.IsPersistent;
        }

        #region Properties
        public string Id { get; private set; }

        public string Name { get; set; }

        public string FullName { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsPersistent { get; set; }

        public Android.Net.Uri Uri { get; set; }

        public List<Java.Lang.Object> Shapes { get; set; }
        #endregion

        #region Methods
        [System.Obsolete("Direct file access has been deprecated by Google, Use Uri method")]
        public abstract bool LoadFromFile(string filePath);

        public abstract bool Load(Android.Net.Uri uri, string name);

        public abstract object Clone();
        #endregion

    }
}
