/*
 * Abstract layer that adds a list of coordinate Points; neither constructor creates it, so
 * subclasses must assign Points through its protected setter.
 */
using System.Collections.Generic;
using SelleTia;

using Android.Util;
using Android.Gms.Maps.Model;
using CaltaNo;

namespace CaltaNo
{
    public abstract class PointLayer : Layer
    {
        public PointLayer(IAnalyticsLogger logger) : base(logger)
        {
        }
        public PointLayer(Layer srcLayer) : base(srcLayer)
        {
        }

        #region Properties
        public List<Coordinates> Points { get; protected set; }
        #endregion
    }
}
