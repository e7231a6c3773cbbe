// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.BitmapDescriptor as
// Xamarin binds it (Android.Gms.Maps.Model.BitmapDescriptor), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// An image for a marker or a ground overlay. The stand-in keeps only a description of where
    /// the image came from.
    /// </summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        private readonly string _Description;

        internal BitmapDescriptor(string description)
        {
            _Description = description;
        }

        /// <summary>
        /// Where the image came from, such as "resource 0x7f020001" or "bitmap 640x480".
        /// </summary>
        public override string ToString()
        {
            return _Description;
        }
    }
}
