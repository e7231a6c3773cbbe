/*
 * Reads point lines from a file path or a content Uri and turns each one into a small circle on
 * the map plus a Coordinates entry in Points. Both load paths hand the lines to LoadFileData; any
 * failure there is logged and rethrown with one generic message. Large files are shown as a single
 * bounding rectangle instead of thousands of circles. IsRaw decides the unit of the third column.
 */
using System;
using System.Collections.Generic;

using Android.Gms.Maps.Model;

using SelleTia;
using System.IO;

using Android.Util;
using Android.Graphics;
using CaltaNo;
using System.Globalization;

namespace CaltaNo
{
    /// <summary>
    /// Layer of whitespace-separated points, one per line, with the first column used as latitude,
    /// then longitude, then elevation.
    /// </summary>
    public class XyzLayer : PointLayer
    {
        public XyzLayer(IAnalyticsLogger logger) : base(logger)
        {
            // IsRaw starts true, so elevations are read as metres unless a caller changes it
            // before loading.
            IsRaw = true;
            _Logger = logger;
        }

        #region Properties
        public bool IsRaw { get; set; }
        #endregion

        #region IClonable Methods
        public override object Clone()
        {
            // Shallow copy, so the clone shares the same Shapes and Points lists with the
            // original.
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Guards Shapes and Points while the loop body adds to them.
        /// </summary>
        object _Lock = new object();

        [Obsolete]
        public override bool LoadFromFile(string filePath)
        {
            bool ret = false;

            // A missing file returns false without throwing, while read and parse errors throw.
            if (!System.IO.File.Exists(filePath))
            {
                return ret;
            }

            try
            {
                string[] data = System.IO.File.ReadAllLines(filePath);
                ret = LoadFileData(data);
            }
            catch (Exception exc)
            {
                App.LogAnalytics.LogException(exc, new Dictionary<string, string> { { "Where", "Loading XYZ file" } });
                // Every failure, including a single non-numeric value, reaches the user as this
                // one message after logging.
                throw new Exception("Error Opening file. Please check the file format..!");
            }

            return ret;
        }

        public override bool Load(Android.Net.Uri uri, string name)
        {
            bool ret = false;

            try
            {
                var data = uri.ReadAllLines(App.Context);
                ret = LoadFileData(data);
            }
            catch (Exception exc)
            {
                App.LogAnalytics.LogException(exc, new Dictionary<string, string> { { "Where", "Loading XYZ file" } });
                throw new Exception("Error Opening file. Please check the file format..!");
            }

            return ret;
        }

        /// <summary>
        /// Lines with fewer than three fields are skipped. A non-numeric value throws and fails the
        /// whole load.
        /// </summary>
        private bool LoadFileData(string[] data)
        {
            string line = "";
            var layerColor = Utility.GetRandomColor(200);
            // Points is replaced on each load, but Shapes is only appended to.
            Points = new List<Coordinates>();

            string[] delimeter = new string[] { " ", "\t" };
            string[] yxz = null;
            // A degree of parallelism of 1 keeps the loop sequential, which the shared line and
            // yxz variables need.
            var p = new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = 1 };
            System.Threading.Tasks.Parallel.For(0, data.Length, p, i =>
            {
                line = data[i];
                yxz = line.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                if (yxz != null && yxz.Length >= 3)
                {
                    // Numbers are parsed with the invariant culture, so a dot is the decimal
                    // separator. For example, "45.5 -73.6 12" gives a centre of LatLng(45.5,
                    // -73.6).
                    var center = new LatLng(Convert.ToDouble(yxz[0], CultureInfo.InvariantCulture), Convert.ToDouble(yxz[1], CultureInfo.InvariantCulture));
                    // With IsRaw, the 12 above is read as 12 metres and converted to
                    // Distance.DefaultUnits when stored in Points.
                    var elev = new Distance(Convert.ToDouble(yxz[2], CultureInfo.InvariantCulture), IsRaw ? DistanceUnits.METERS : Distance.DefaultUnits);
                    var col = new CircleOptions();
                    col.InvokeCenter(center);
                    // A 0.3 m radius circle is drawn for each point.
                    col.InvokeRadius(0.3);
                    col.InvokeStrokeWidth(8);
                    col.InvokeFillColor(layerColor);
                    col.InvokeStrokeColor(layerColor);

                    lock(_Lock)
                    {
                        Shapes.Add(col);
                        Points.Add(new Coordinates(center.Latitude, center.Longitude, elev.Convert(Distance.DefaultUnits)));
                    }
                }
            });

            // Above 2000 points, the circles are replaced by one bounding rectangle, while Points
            // still holds every point.
            if (Shapes.Count > 2000)
            {
                // The bounds are taken from the circle options before they are cleared.
                var bounds = Shapes.ToGmapBounds();
                Shapes.Clear();
                var recOp = new PolylineOptions();
                recOp.InvokeColor(layerColor);
                recOp.InvokeWidth(8);
                // Five points trace southwest, northwest, northeast and southeast, then return to
                // southwest to close the outline.
                recOp.Add(bounds.Southwest);
                recOp.Add(new LatLng(bounds.Northeast.Latitude, bounds.Southwest.Longitude));
                recOp.Add(bounds.Northeast);
                recOp.Add(new LatLng(bounds.Southwest.Latitude, bounds.Northeast.Longitude));
                recOp.Add(bounds.Southwest);
                Shapes.Add(recOp);
            }

            // A file with no valid lines returns false.
            if (Points.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
