// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.BitmapDescriptorFactory
// as Xamarin binds it (Android.Gms.Maps.Model.BitmapDescriptorFactory), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// Makes the images that markers and ground overlays show.
    /// </summary>
    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// The image of a drawable resource.
        /// </summary>
        public static BitmapDescriptor FromResource(int resourceId)
        {
            return new BitmapDescriptor("resource 0x" + resourceId.ToString("x8"));
        }

        /// <summary>
        /// The image of a bitmap; the descriptor stays usable after the bitmap is disposed, as a
        /// copy would.
        /// </summary>
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image)
        {
            return new BitmapDescriptor("bitmap " + image.Width + "x" + image.Height);
        }
    }
}
