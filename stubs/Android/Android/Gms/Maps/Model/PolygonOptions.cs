// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.PolygonOptions as
// Xamarin binds it (Android.Gms.Maps.Model.PolygonOptions), written from the app's calls.
using System.Collections.Generic;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a polygon will be; GoogleMap.AddPolygon makes the polygon from it.
    /// </summary>
    public sealed class PolygonOptions : Java.Lang.Object
    {
        private readonly List<LatLng> _Points = new List<LatLng>();
        internal int FillColorValue;
        internal int StrokeColorValue = unchecked((int)0xff000000);
        internal float StrokeWidthValue = 10;
        internal float ZIndexValue;

        /// <summary>
        /// Creates options with the Maps API's defaults: transparent fill, black 10 px outline.
        /// </summary>
        public PolygonOptions()
        {
        }

        /// <summary>
        /// The outline's vertices; the list itself, so clearing it clears the options.
        /// </summary>
        public IList<LatLng> Points => _Points;

        /// <summary>
        /// Appends vertices to the outline.
        /// </summary>
        public PolygonOptions Add(params LatLng[] points)
        {
            _Points.AddRange(points);
            return this;
        }

        /// <summary>
        /// Sets the fill colour as ARGB.
        /// </summary>
        public PolygonOptions InvokeFillColor(int color)
        {
            FillColorValue = color;
            return this;
        }

        /// <summary>
        /// Sets the outline colour as ARGB.
        /// </summary>
        public PolygonOptions InvokeStrokeColor(int color)
        {
            StrokeColorValue = color;
            return this;
        }

        /// <summary>
        /// Sets the outline width in screen pixels.
        /// </summary>
        public PolygonOptions InvokeStrokeWidth(float width)
        {
            StrokeWidthValue = width;
            return this;
        }

        /// <summary>
        /// Sets the drawing order; higher is drawn on top.
        /// </summary>
        public PolygonOptions InvokeZIndex(float zIndex)
        {
            ZIndexValue = zIndex;
            return this;
        }
    }
}
