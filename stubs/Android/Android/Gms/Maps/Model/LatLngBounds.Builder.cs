// Stand-in for the Google Maps Android API: com.google.android.gms.maps.model.LatLngBounds.Builder
// as Xamarin binds it (Android.Gms.Maps.Model.LatLngBounds.Builder), written from the app's calls.
using System;

namespace Android.Gms.Maps.Model
{
    public sealed partial class LatLngBounds
    {
        /// <summary>
        /// Grows a bounds to take in every included position.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            private double _South = double.NaN;
            private double _North = double.NaN;
            private double _West = double.NaN;
            private double _East = double.NaN;

            /// <summary>
            /// Creates an empty builder.
            /// </summary>
            public Builder()
            {
            }

            /// <summary>
            /// Widens the bounds to take in the position.
            /// </summary>
            public Builder Include(LatLng point)
            {
                if (double.IsNaN(_South))
                {
                    _South = _North = point.Latitude;
                    _West = _East = point.Longitude;
                }
                else
                {
                    _South = Math.Min(_South, point.Latitude);
                    _North = Math.Max(_North, point.Latitude);
                    _West = Math.Min(_West, point.Longitude);
                    _East = Math.Max(_East, point.Longitude);
                }
                return this;
            }

            /// <summary>
            /// The smallest bounds holding every included position; throws
            /// IllegalStateException when none was included, as the Maps API does.
            /// </summary>
            public LatLngBounds Build()
            {
                if (double.IsNaN(_South))
                {
                    throw new Java.Lang.IllegalStateException("no included points");
                }
                return new LatLngBounds(new LatLng(_South, _West), new LatLng(_North, _East));
            }
        }
    }
}
