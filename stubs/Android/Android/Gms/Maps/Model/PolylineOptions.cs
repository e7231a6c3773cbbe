// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.PolylineOptions as
// Xamarin binds it (Android.Gms.Maps.Model.PolylineOptions), written from the app's calls.
using System.Collections.Generic;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a polyline will be; GoogleMap.AddPolyline makes the polyline from it.
    /// </summary>
    public sealed class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> PointList = new List<LatLng>();
        internal int ColorValue = unchecked((int)0xff000000);
        internal float WidthValue = 10;
        internal float ZIndexValue;
        internal bool IsVisible = true;

        /// <summary>
        /// Creates options with the Maps API's defaults: black, 10 px wide, visible.
        /// </summary>
        public PolylineOptions()
        {
        }

        /// <summary>
        /// The vertices added so far.
        /// </summary>
        public IList<LatLng> Points => PointList;

        /// <summary>
        /// Appends a vertex.
        /// </summary>
        public PolylineOptions Add(LatLng point)
        {
            PointList.Add(point);
            return this;
        }

        /// <summary>
        /// Sets the colour as ARGB.
        /// </summary>
        public PolylineOptions InvokeColor(int color)
        {
            ColorValue = color;
            return this;
        }

        /// <summary>
        /// Sets the width in screen pixels.
        /// </summary>
        public PolylineOptions InvokeWidth(float width)
        {
            WidthValue = width;
            return this;
        }

        /// <summary>
        /// Sets the drawing order; higher is drawn on top.
        /// </summary>
        public PolylineOptions InvokeZIndex(float zIndex)
        {
            ZIndexValue = zIndex;
            return this;
        }

        /// <summary>
        /// Sets whether the polyline is shown.
        /// </summary>
        public PolylineOptions Visible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }
}
