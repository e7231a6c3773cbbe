// Stand-in for the Google Maps Android API utility library:
// com.google.maps.android.heatmaps.HeatmapTileProvider.Builder as Xamarin binds it
// (Android.Gms.Maps.Utils.HeatMaps.HeatmapTileProvider.Builder), written from the app's calls.
using System.Collections.Generic;

namespace Android.Gms.Maps.Utils.HeatMaps
{
    public partial class HeatmapTileProvider
    {
        /// <summary>
        /// Collects the points and settings of a heatmap. Defaults as in the utility library:
        /// radius 20, opacity 0.7, green to red, maximum intensity from the data.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private List<WeightedLatLng> _Data;
            private Gradient _Gradient = new Gradient(new[] { unchecked((int)0xff66e100), unchecked((int)0xffff0000) }, new[] { 0.2f, 1f });
            private double _Opacity = 0.7;
            private int _Radius = 20;
            private double _MaxIntensity;

            /// <summary>
            /// Creates a builder with the defaults.
            /// </summary>
            public Builder()
            {
            }

            /// <summary>
            /// Sets the points; throws IllegalArgumentException when there are none, as the
            /// utility library does.
            /// </summary>
            public Builder WeightedData(ICollection<WeightedLatLng> val)
            {
                if (val.Count == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("No input points.");
                }
                _Data = new List<WeightedLatLng>(val);
                return this;
            }

            /// <summary>
            /// Sets the colours.
            /// </summary>
            public Builder Gradient(Gradient val)
            {
                _Gradient = val;
                return this;
            }

            /// <summary>
            /// Sets the opacity, 0 to 1.
            /// </summary>
            public Builder Opacity(double val)
            {
                _Opacity = val;
                return this;
            }

            /// <summary>
            /// Sets the radius of a point's spread in pixels.
            /// </summary>
            public Builder Radius(int val)
            {
                _Radius = val;
                return this;
            }

            /// <summary>
            /// Sets the intensity that reaches the gradient's last colour.
            /// </summary>
            public Builder MaxIntensity(double val)
            {
                _MaxIntensity = val;
                return this;
            }

            /// <summary>
            /// Makes the provider; throws IllegalStateException when no points were set.
            /// </summary>
            public HeatmapTileProvider Build()
            {
                if (_Data == null)
                {
                    throw new Java.Lang.IllegalStateException("No input data: you must use either .data or .weightedData before building");
                }
                return new HeatmapTileProvider(_Data, _Gradient, _Opacity, _Radius, _MaxIntensity);
            }
        }
    }
}
