/*
 * Parses a whitespace-separated text file of latitude, longitude, current elevation and proposed
 * elevation into map layers for a heat map of cut/fill. Both loaders read all lines and pass them
 * to LoadFileData, which makes two passes: the first finds how far the most negative cut/fill
 * falls below zero, and the second shifts every value by that amount so heat map weights are
 * non-negative. It then fills Points and ProposedElevation and adds a heat map overlay and a
 * bounding rectangle to Shapes.
 */
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.HeatMaps;
using SelleTia;
using CaltaNo.General;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Globalization;

namespace CaltaNo
    
{
    public class XyzpLayer : PointLayer
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this layer.
        /// </summary>
        static object _Lock = new object ();

        /// <summary>
        /// Index-aligned with Points: each row adds to both lists inside the same lock, so entry i
        /// of each comes from the same row.
        /// </summary>
        public List<Distance> ProposedElevation { get; private set; }
        public XyzpLayer(IAnalyticsLogger logger) : base(logger)
        {
        }
        public override object Clone()
        {
            // Shallow copy: the clone shares the Points, ProposedElevation and Shapes lists with
            // this instance.
            return MemberwiseClone();
        }
        [System.Obsolete]
        public override bool LoadFromFile(string filePath)
        {
            var retValue = false;
            // A missing file returns false without logging or throwing.
            if (!File.Exists(filePath))
            {
                return retValue;
            }

            try
            {
                string[] lines = File.ReadAllLines(filePath);
                retValue = LoadFileData(lines);
            }
            catch (System.Exception e )
            {
                // Any read or parse failure, such as a non-numeric column, is logged here and then
                // replaced by a generic exception, so callers see only that message.
                App.LogAnalytics.LogException(e, new Dictionary<string, string> { { "Where", "Loading XYZP file" } });

                throw new System.Exception("Error Opening file. Please check the file format..!");
            }

            return retValue;
        }
        public override bool Load(Android.Net.Uri uri, string name)
        {
            var retValue = false;
            try
            {
                var lines = uri.ReadAllLines(App.Context);
                retValue = LoadFileData(lines);
            }
            catch (System.Exception e)
            {
                App.LogAnalytics.LogException(e, new Dictionary<string, string> { { "Where", "Loading XYZP file" } });
                throw new System.Exception("Error Opening file. Please check the file format..!");
            }

            return retValue;
        }
        bool LoadFileData(string[] data)
        {
            ICollection<WeightedLatLng> latLngs = new List<WeightedLatLng>( );
            String[] delimeter = { " ", "\t" };
            var boundBuilder = new LatLngBounds.Builder ( );
            Points = new List<Coordinates>();
            ProposedElevation = new List<Distance>();
            // All three start at zero, so normalizeOffset can only go down to the lowest negative
            // cut/fill, and minCutfill stays at zero because shifted values are never negative.
            double maxCutfill =0.0f, minCutfill = 0.0f, normalizeOffset = 0.0f;


            // At most one iteration runs at a time.
            ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = 1};
            Parallel.For( 0, data.Length, options, ( i, loopstate ) =>
            {
                String[] strings = data[ i ].Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                // Rows with fewer than four fields, such as blank lines, are skipped in both
                // passes; extra fields are ignored.
                if(strings != null && strings.Length >=4 )
                {
                    // Cut/fill is proposed minus current elevation (columns 3 and 2).
                    var cutfill = (double.Parse(strings[3], CultureInfo.InvariantCulture) - double.Parse(strings[2], CultureInfo.InvariantCulture));
                    lock ( _Lock )
                        normalizeOffset = cutfill < normalizeOffset ? cutfill : normalizeOffset;
                }
            } );

            // Example: raw cut/fill values -3, 2 and 5 give an offset of 3, so the weights become
            // 0, 5 and 8 and maxCutfill becomes 8.
            normalizeOffset = Math.Abs( normalizeOffset );
            // Parallel loop
            Parallel.For( 0, data.Length, options, ( i, loopstate ) =>
            {
                {
                    String[] strings = data[i].Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                    if(strings !=null && strings.Length >=4)
                    {
                        var cutfill = (double.Parse(strings[3], CultureInfo.InvariantCulture) - double.Parse(strings[2], CultureInfo.InvariantCulture));
                        cutfill += normalizeOffset;
                        var latLong = new LatLng(System.Convert.ToDouble(strings[0], CultureInfo.InvariantCulture), System.Convert.ToDouble(strings[1], CultureInfo.InvariantCulture));
                        var weightedLatLng = new WeightedLatLng(latLong, cutfill);
                        // Both elevations are taken as feet.
                        var currentElevation = new Distance ( System.Convert.ToDouble ( strings[2], CultureInfo.InvariantCulture ), DistanceUnits.Feet );
                        var proposedElevation = new Distance ( System.Convert.ToDouble ( strings[3], CultureInfo.InvariantCulture ), DistanceUnits.Feet );
                        lock (_Lock)
                        {
                            maxCutfill = cutfill > maxCutfill ? cutfill : maxCutfill;
                            minCutfill = cutfill < minCutfill ? cutfill : minCutfill;
                            latLngs.Add(weightedLatLng);
                            boundBuilder.Include(latLong);
                            Points.Add ( new Coordinates ( latLong.Latitude, latLong.Longitude, currentElevation )  );
                            ProposedElevation.Add ( proposedElevation );
                        }
                    }
                }
                      
            } );

            int[] colors =
            {
                Android.Graphics.Color.Red,
				Android.Graphics.Color.Pink,
                Android.Graphics.Color.White,
                Android.Graphics.Color.LightBlue,
                Android.Graphics.Color.Blue

            };

            // Each start point pairs with the colour at the same index, as a fraction of
            // MaxIntensity: the lowest shifted values are red, the midpoint is white and the
            // highest are blue.
            float[] startPoints =
            {
                 0.1f, 0.4f, 0.5f, 0.6f, 1f
            };

            Gradient gradient = new Gradient(colors, startPoints);

            // Create the tile provider.
            HeatmapTileProvider tileProvider = new HeatmapTileProvider.Builder ( )
                    .WeightedData ( latLngs )
                    .Gradient ( gradient )
                    .Opacity ( 0.5 )
                    .Radius ( 20 )
                    .MaxIntensity ( maxCutfill )
                    .Build();

            var overlayHeat = new TileOverlayOptions();
            overlayHeat.InvokeTileProvider(tileProvider);


            Shapes.Add(overlayHeat);

            // The builder needs at least one included point, so this step depends on the file
            // having at least one valid row.
            var latLngBounds = boundBuilder.Build();
            var color = Utility.GetRandomColor(0);
            var polylineOptions = new PolylineOptions();
            polylineOptions.InvokeColor(color);
            polylineOptions.InvokeWidth(8);
            // Traces the bounds as a closed rectangle: southwest, northwest, northeast, southeast,
            // and back to southwest.
            polylineOptions.Add(latLngBounds.Southwest);
            polylineOptions.Add(new LatLng(latLngBounds.Northeast.Latitude, latLngBounds.Southwest.Longitude));
            polylineOptions.Add(latLngBounds.Northeast);
            polylineOptions.Add(new LatLng(latLngBounds.Southwest.Latitude, latLngBounds.Northeast.Longitude));
            polylineOptions.Add(latLngBounds.Southwest);

            Shapes.Add(polylineOptions);

            // Two shapes have just been added, so reaching this line returns true.
            return Shapes.Count >0;
        }
    }
}
