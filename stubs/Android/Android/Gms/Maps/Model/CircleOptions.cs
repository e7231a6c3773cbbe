// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.CircleOptions as
// Xamarin binds it (Android.Gms.Maps.Model.CircleOptions), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a circle will be; GoogleMap.AddCircle makes the circle from it.
    /// </summary>
    public sealed class CircleOptions : Java.Lang.Object
    {
        internal double RadiusValue;
        internal int FillColorValue;
        internal int StrokeColorValue = unchecked((int)0xff000000);
        internal float StrokeWidthValue = 10;
        internal bool IsVisible = true;

        /// <summary>
        /// Creates options with the Maps API's defaults: no centre, radius 0, black 10 px outline.
        /// </summary>
        public CircleOptions()
        {
        }

        /// <summary>
        /// The centre, or null when none was set.
        /// </summary>
        public LatLng Center { get; private set; }

        /// <summary>
        /// Sets the centre.
        /// </summary>
        public CircleOptions InvokeCenter(LatLng center)
        {
            Center = center;
            return this;
        }

        /// <summary>
        /// Sets the radius in metres.
        /// </summary>
        public CircleOptions InvokeRadius(double radius)
        {
            RadiusValue = radius;
            return this;
        }

        /// <summary>
        /// Sets the fill colour as ARGB.
        /// </summary>
        public CircleOptions InvokeFillColor(int color)
        {
            FillColorValue = color;
            return this;
        }

        /// <summary>
        /// Sets the outline colour as ARGB.
        /// </summary>
        public CircleOptions InvokeStrokeColor(int color)
        {
            StrokeColorValue = color;
            return this;
        }

        /// <summary>
        /// Sets the outline width in screen pixels.
        /// </summary>
        public CircleOptions InvokeStrokeWidth(float width)
        {
            StrokeWidthValue = width;
            return this;
        }

        /// <summary>
        /// Sets whether the circle is shown.
        /// </summary>
        public CircleOptions Visible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }
}
