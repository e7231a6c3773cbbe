// Stand-in for the Google Maps Android API: com.google.android.gms.maps.UiSettings as Xamarin
// binds it (Android.Gms.Maps.UiSettings), written from the app's calls.
namespace Android.Gms.Maps
{
    /// <summary>
    /// The map's on-screen controls; the stand-in only keeps the settings.
    /// </summary>
    public sealed class UiSettings : Java.Lang.Object
    {
        internal UiSettings()
        {
        }

        /// <summary>
        /// Whether the zoom buttons show; on by default.
        /// </summary>
        public bool ZoomControlsEnabled { get; set; } = true;

        /// <summary>
        /// Whether the map toolbar shows; on by default.
        /// </summary>
        public bool MapToolbarEnabled { get; set; } = true;
    }
}
