// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.LatLngBounds as
// Xamarin binds it (Android.Gms.Maps.Model.LatLngBounds), written from the app's calls.
namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A rectangle of latitude and longitude given by its south-west and north-east corners.
    /// </summary>
    public sealed partial class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// Creates the bounds; throws IllegalArgumentException when the south-west corner lies
        /// north of the north-east one, as the Maps API does.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            if (southwest.Latitude > northeast.Latitude)
            {
                throw new Java.Lang.IllegalArgumentException("southern latitude exceeds northern latitude ("
                    + southwest.Latitude + " > " + northeast.Latitude + ")");
            }
            Southwest = southwest;
            Northeast = northeast;
        }

        /// <summary>
        /// The south-west corner.
        /// </summary>
        public LatLng Southwest { get; }

        /// <summary>
        /// The north-east corner.
        /// </summary>
        public LatLng Northeast { get; }

        /// <summary>
        /// Both corners, south-west first.
        /// </summary>
        public override string ToString()
        {
            return "LatLngBounds{southwest=" + Southwest + ", northeast=" + Northeast + "}";
        }
    }
}
