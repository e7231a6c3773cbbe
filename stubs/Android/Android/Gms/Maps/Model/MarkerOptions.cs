// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.MarkerOptions as
// Xamarin binds it (Android.Gms.Maps.Model.MarkerOptions), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// What a marker will be; GoogleMap.AddMarker makes the marker from it.
    /// </summary>
    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal string TitleValue;
        internal string SnippetValue;
        internal LatLng PositionValue;
        internal float RotationValue;
        internal BitmapDescriptor IconValue;
        internal float AnchorU = 0.5f;
        internal float AnchorV = 1.0f;
        internal bool IsFlat;

        /// <summary>
        /// Creates options with the Maps API's defaults.
        /// </summary>
        public MarkerOptions()
        {
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        public MarkerOptions SetTitle(string title)
        {
            TitleValue = title;
            return this;
        }

        /// <summary>
        /// Sets the text shown under the title.
        /// </summary>
        public MarkerOptions SetSnippet(string snippet)
        {
            SnippetValue = snippet;
            return this;
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        public MarkerOptions SetPosition(LatLng position)
        {
            PositionValue = position;
            return this;
        }

        /// <summary>
        /// Sets the rotation in degrees clockwise.
        /// </summary>
        public MarkerOptions SetRotation(float rotation)
        {
            RotationValue = rotation;
            return this;
        }

        /// <summary>
        /// Sets the image.
        /// </summary>
        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            IconValue = icon;
            return this;
        }

        /// <summary>
        /// Sets the point of the image, as fractions of its width and height, that sits on the
        /// position.
        /// </summary>
        public MarkerOptions Anchor(float u, float v)
        {
            AnchorU = u;
            AnchorV = v;
            return this;
        }

        /// <summary>
        /// Sets whether the marker lies flat on the map.
        /// </summary>
        public MarkerOptions Flat(bool flat)
        {
            IsFlat = flat;
            return this;
        }
    }
}
