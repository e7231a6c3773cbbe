/*
 * Draws an elevation profile chart with OxyPlot and moves a marker along it as positions arrive.
 * Callers fill TargetProfile, TerrainProfile and Track, then call Initialize after the view exists
 * to build the plot. UpdateMarker finds the Track sample nearest a position and places the cross
 * at that index's terrain X and the position's altitude. Track and TerrainProfile are matched by
 * index, so TerrainProfile needs at least as many entries as Track.
 */
using Android;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using SelleTia;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CalmeRo.Utility.FunctionExtensions;

namespace CaltaNo
{
    public class SlopeGraphFragment : Fragment, ISlopeGraph
    {
        private PlotView _PlotView;
        private PointAnnotation _LocationMarker;

        public List<PointD> TargetProfile { get; set; }
        public List<PointD> TerrainProfile { get; set; }
        public List<Coordinates> Track { get; set; }

        /// <summary>
        /// Set by Initialize; Clear does not reset it.
        /// </summary>
        public bool IsInit { get; set; }

        public SlopeGraphFragment() : base()
        {
            TargetProfile = new List<PointD>();
            TerrainProfile = new List<PointD>();
            Track = new List<Coordinates>();
            IsInit = false;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.fragment_slope_graph, container, false);
            // Create a view.
            this._PlotView = new PlotView(this.Activity);
            // Find the layout to add it to programatically.
            LinearLayout linearLayoutGraph = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutGraph);
            // Add to the parent view that is defined within our XML.
            linearLayoutGraph.AddView(_PlotView);
            return view;
        }

        public void Initialize()
        {
            // Needs OnCreateView to have run, since _PlotView is created there; the lists are read
            // only here, so later changes need another Initialize.
            this._PlotView.Model = this.CreatePlotModel();
            IsInit = true;
        }
      
        private OxyPlot.PlotModel CreatePlotModel()
        {
            var plotModel = new PlotModel
            {
                Background = OxyColors.Black,
                TextColor = OxyColors.White
            };

            // Axes are created here.
            if (TargetProfile.Count > 0 && TerrainProfile.Count > 0 && Track.Count>0)
            {
                // Axes and series are added only when all three lists have data, otherwise the
                // model holds just the marker; X spans the floored first terrain X to the ceiled
                // last target X, so 0.4 and 152.3 give 0 to 153.
                plotModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    Minimum = Math.Floor(TerrainProfile.First().X),
                    Maximum = Math.Ceiling(TargetProfile.Last().X)
                });
                // Y spans the floor of the lowest target Y to the ceiling of the highest terrain
                // Y, so 98.6 and 121.2 give 98 to 122.
                plotModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    Minimum = Math.Floor(TargetProfile.OrderBy((o) => o.Y).First().Y),
                    Maximum = Math.Ceiling(TerrainProfile.OrderBy((o) => o.Y).Last().Y)
                });

                //Series terrain
                var sTerrain = new LineSeries
                {
                    Title = "Terrain Profile",
                    MarkerType = MarkerType.None,
                    MarkerSize = 1,
                    MarkerStroke = OxyColors.SaddleBrown,
                    Color = OxyColors.SaddleBrown,
                    LineStyle = LineStyle.Solid, // Make the line solid/connecting.
                    StrokeThickness = 1
                };
                if (TerrainProfile != null)
                {
                    foreach (var pt in TerrainProfile)
                    {
                        sTerrain.Points.Add(new DataPoint(pt.X, pt.Y));
                    }
                }
                plotModel.Series.Add(sTerrain);
                //Series Target
                var sTarget = new LineSeries
                {
                    Title = "Slope-IQ Profile",
                    MarkerType = MarkerType.None,
                    MarkerSize = 1,
                    MarkerStroke = OxyColors.Green,
                    Color = OxyColors.LimeGreen,
                    StrokeThickness = 1
                };

                if (TargetProfile != null)
                {
                    foreach (var pt in TargetProfile)
                    {
                        sTarget.Points.Add(new DataPoint(pt.X, pt.Y));
                    }
                }
                plotModel.Series.Add(sTarget);

            }
            // Created for every model, so the marker exists even with no series; UpdateMarker
            // moves this instance.
            _LocationMarker = new PointAnnotation()
            {
                StrokeThickness = 2,
                Size = 4,
                Shape = MarkerType.Cross,
                Stroke = OxyColors.Cyan,
                Fill = OxyColors.Cyan
            };
            plotModel.Annotations.Add(_LocationMarker);

            return plotModel;
        }


        public async Task UpdateMarker(Coordinates position)
        {

            // FindNearestPoint contains no real await, so the search runs on the caller's thread;
            // only the redraw is posted to the UI thread.
            PointD nearPoint = await FindNearestPoint(position);
            // Needs Initialize first, since _LocationMarker is created in CreatePlotModel.
            this._LocationMarker.X = nearPoint.X;
            this._LocationMarker.Y = nearPoint.Y;
            Activity.RunOnUiThread(() =>
            {
                // The null check keeps a marker update after Clear from failing.
                this._PlotView.Model?.InvalidatePlot(true);
            });
        }
        public void Clear()
        {
            // Detaches the model but keeps the lists and the marker; Initialize builds a fresh
            // model.
            this._PlotView.Model = null;
        }
        private async Task<PointD> FindNearestPoint(Coordinates position)
        {
            // Starts larger than any expected distance so the first sample becomes the nearest.
            double leastDist = 9999999;
            double dist = 0;
            int leastDistIDx = 0, idx = 0;
            foreach (Coordinates sample in this.Track)
            {
                dist = (double)GeoUtils.GetDistance(sample, position);
                if (dist < leastDist)
                {
                    leastDist = dist;
                    leastDistIDx = idx;
                }
                // An exact match cannot be beaten, so the scan stops early.
                if (dist == 0)
                    break;
                idx++;
            }
            // X comes from the profile and Y from the live altitude, which must have a value or
            // Value throws; nearest sample 7 places the marker at TerrainProfile[7].X, and an
            // empty Track falls back to index 0.
            return await Task.FromResult(new PointD(this.TerrainProfile[leastDistIDx].X, position.Altitude.Value));
        }
    }
}
