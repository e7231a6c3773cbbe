/*
 * Shows a dialog that fits a proposed grade line to a list of terrain points and lets the user
 * review or hand-edit it before returning it to the fragment that opened the dialog. TerrainPoints
 * must be set before the view is created, because OnCreateView uses it to enable Generate and to
 * build the first slope engine. The gradient and depth boxes, their sliders and their step buttons
 * keep each other in sync. Generate runs the current engine and rebuilds the plot. The grade
 * editor then turns user-placed anchors into a ReverseTrackSlopeEngine. The shared state is
 * _SlopeEngine, _PlotModel and IsSolution.
 */
using SelleTia;
using VelbeTra;
using CaltaNo.Oxy;

using OxyPlot.Axes;
using OxyPlot.Xamarin.Android;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text;

namespace CaltaNo
{
    /// <summary>
    /// Dialog with two panels: the automatic fit panel and the custom grade editor. Results are
    /// exposed through ProposedTrack, TerrainProfile and ProposedProfile, which the listener reads
    /// when OnDestroyView calls it.
    /// </summary>
    public class SmartFitFragment2 : DialogFragment
    {
        private ImageView imgSlopeSolution;
        private EditText edtMinGradient;
        private Button btnIncMinGradient;
        private Button btnDecMinGradient;
        private SeekBar sbrMinGradient;
        private TextView lblVolume;
        private TextView lblDepthGuidance;
        private EditText edtDepthGuidance;
        private Button btnDecDepthGuidance;
        private Button btnIncDepthGuidance;
        private SeekBar sbrDepthGuidance;
        private Button btnGenerate;
        /// <summary>
        /// Taken from TargetFragment at the end of OnCreateView and called only from OnDestroyView,
        /// and only when the last fit found a solution.
        /// </summary>
        private IDialogListener _DialogCallBack;
        private List<Coordinates> _TerrainPoints;
        /// <summary>
        /// Rebuilt by InitSlope whenever the Smart/Single switch changes. ApplyCustomGrade replaces
        /// it with a ReverseTrackSlopeEngine, so the next Generate runs whichever engine was set
        /// last.
        /// </summary>
        private BaseSlopeEngine _SlopeEngine;
        private Switch swtGradient;
        /// <summary>
        /// Stays null until Generate runs CreatePlotModel. The editor panel is reachable only
        /// through btnGradeEditor, which is enabled only after that, so the editor handlers see a
        /// model.
        /// </summary>
        private PlotModelInteractive _PlotModel;
        private Button btnGradeEditor;
        private LinearLayout _LinearLayoutSlopeIQ;
        private LinearLayout _LinearLayoutSlopeEditor;
        /// <summary>
        /// Holds the fit panel and the editor panel; SwitchViewTo shows one and hides the other,
        /// and IsActiveView asks which one is showing.
        /// </summary>
        private IList<LinearLayout> _ViewList;
        /// <summary>
        /// Recreated by each CreatePlotModel and refilled from the model's anchors in
        /// PlotModelAnchorsUpdated, so its point order follows ActiveSeriesAnchors.
        /// </summary>
        private LineSeries _CustomSeries;
        private Button _btnDiscardSlope;
        private Button _btnApplySlope;
        private Button _btnStartCustomGrade;
        private Button _btnClearCustomGrade;
        private ToggleButton _btnAddAnchor;
        private Button _btnRemoveAnchor;
        private ToggleButton _btnMoveAnchor;

        /// <summary>
        /// Read in OnCreateView for the Generate button state and the first InitSlope, so assign it
        /// before the dialog is shown.
        /// </summary>
        public List<Coordinates> TerrainPoints
        {
            get { return _TerrainPoints; }
            set { _TerrainPoints = value; }
        }

        /// <summary>
        /// Filled only when an engine reports a solution, and cleared by Discard on the fit panel.
        /// </summary>
        public List<Coordinates> ProposedTrack { get; private set; }
        public List<PointD> TerrainProfile { get; private set; }
        public List<PointD> ProposedProfile { get; private set; }
        /// <summary>
        /// Set by CreatePlotModel from the engine's result; it decides whether OnDestroyView
        /// notifies the listener and whether GetVolume shows a number.
        /// </summary>
        private bool IsSolution { get; set; }
        /// <summary>
        /// The same name labels the custom LineSeries and is passed to EnableUserMode, so the model
        /// edits that series; both uses must stay equal.
        /// </summary>
        private readonly string UserGradeSeriesName = "UserProfile";

        public SmartFitFragment2()
        {
            this._TerrainPoints = new List<Coordinates>();
            this._ViewList = new List<LinearLayout>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the DialogFragment attaches the returned view itself.
            var view = inflater.Inflate(Resource.Layout.frag_slope2, container, false);
            // Built in code and added to linLayPlotView further down; the Generate handler
            // captures it and assigns each new model to it.
            PlotView plotView = new PlotView(Activity);

            imgSlopeSolution = view.FindViewById<ImageView>(Resource.Id.imgSlopeSolution);

            // -- Volume
            lblVolume = view.FindViewById<TextView>(Resource.Id.lblVolume);
            // -- Depth Guidance
            lblDepthGuidance = view.FindViewById<TextView>(Resource.Id.lblDepthGuidance);
            // Appends the minor unit, because depth guidance is typed in App.MinorUnit and
            // converted later in CreatePlotModel.
            lblDepthGuidance.Text += "("+App.MinorUnit.ToString()+")";
            // --- Bottom Control ---
            edtMinGradient = view.FindViewById<EditText>(Resource.Id.edtMinGradient);
            // -- Hook events
            edtMinGradient.TextChanged += (sender, e) =>
            {
                // If parsing fails, result stays 0, and the colour check below then paints the box
                // red in both directions.
                double result = 0;

                // -- Update slider
                if (double.TryParse(edtMinGradient.Text, out result))
                {
                    // Gradient-to-slider mapping is progress = gradient × 10 + 50; e.g. -0.1 gives
                    // 49 and 0.1 gives 51. The int cast truncates, so 0.15 gives 51.5 and then 51.
                    sbrMinGradient.Progress = (int)((result * 10) + 50);
                }

                // Highlights a gradient whose sign disagrees with the terrain direction. Downhill
                // needs a negative value and uphill a positive one, so "-0.1" is white when
                // downhill and red when uphill. _SlopeEngine must exist by then, which is why
                // InitSlope runs before the first Text assignment.
                edtMinGradient.SetBackgroundColor(_SlopeEngine.IsDownHill ?
                        (result < 0) ? Android.Graphics.Color.White : Android.Graphics.Color.Red
                        : (result > 0) ? Android.Graphics.Color.White : Android.Graphics.Color.Red);


            };

            // -- Min Gradient
            sbrMinGradient = view.FindViewById<SeekBar>(Resource.Id.sbrMinGradient);
            sbrMinGradient.ProgressChanged += (sender, e) =>
            {
                // Only drags by the user write back to the text box. Progress set from the
                // TextChanged handler is not echoed, which avoids a loop between the two handlers.
                if (e.FromUser)
                {
                    // Inverse of the slider mapping: progress 49 gives (49 - 50) / 10 = -0.1.
                    edtMinGradient.Text = ((e.Progress - 50) / 10d).ToString();
                }
            };

            btnDecMinGradient = view.FindViewById<Button>(Resource.Id.btnDecGradient);
            btnDecMinGradient.Click += (sender, e) =>
            {
                double result = 0;

                // Steps down by 0.01 while the value is above -5; e.g. -4.99 becomes "-5.00", and
                // the next click does nothing. The write goes through TextChanged, so the slider
                // follows.
                if (double.TryParse(edtMinGradient.Text, out result) && result > -5)
                    edtMinGradient.Text = (result - 0.01).ToString("0.00"); 
            };

            btnIncMinGradient = view.FindViewById<Button>(Resource.Id.btnIncGradient);
            btnIncMinGradient.Click += (sender, e) =>
            {
                double result = 0;

                // Mirror of the decrement, stepping up by 0.01 while the value is below 5.
                if (double.TryParse(edtMinGradient.Text, out result) && result < 5)
                    edtMinGradient.Text = (result + 0.01).ToString("0.00");
            };

            // -- Depth Guidance
            edtDepthGuidance = view.FindViewById<EditText>(Resource.Id.edtDepthGuidance);
            // -- Hook events
            edtDepthGuidance.TextChanged += (sender, e) =>
            {
                double result = 0;

                // -- Update slider
                if (double.TryParse(edtDepthGuidance.Text, out result))
                {
                    // Depth maps one-to-one to slider progress; fractions are truncated, so 2.7
                    // shows as 2.
                    sbrDepthGuidance.Progress = (int)result;
                }
            };

            // -- Depth Guidance
            sbrDepthGuidance = view.FindViewById<SeekBar>(Resource.Id.sbrDepthGuidance);
            sbrDepthGuidance.ProgressChanged += (sender, e) =>
            {
                if (e.FromUser)
                {
                    edtDepthGuidance.Text = e.Progress.ToString();
                }
            };

            btnDecDepthGuidance = view.FindViewById<Button>(Resource.Id.btnDecDepthGuidance);
            btnDecDepthGuidance.Click += (sender, e) =>
            {
                double result = 0;

                // Steps down by 1 while the value is above 0.
                if (double.TryParse(edtDepthGuidance.Text, out result) && result > 0)
                    edtDepthGuidance.Text = (result - 1).ToString();
            };

            btnIncDepthGuidance = view.FindViewById<Button>(Resource.Id.btnIncDepthGuidance);
            btnIncDepthGuidance.Click += (sender, e) =>
            {
                double result = 0;

                // The upper bound comes from the slider's Max, so the box cannot be stepped past
                // what the slider can show.
                if (double.TryParse(edtDepthGuidance.Text, out result) && result < sbrDepthGuidance.Max)
                    edtDepthGuidance.Text = (result + 1).ToString();
            };

            btnGenerate = view.FindViewById<Button>(Resource.Id.btnGenerate);
            // Evaluated once when the view is created; points added later do not enable the
            // button.
            btnGenerate.Enabled = TerrainPoints.Count > 0;
            btnGenerate.Click += (sender, e) =>
            {
                // The gradient and the depth guidance are read as numbers; an empty or partly
                // typed box generates nothing.
                if (!double.TryParse(edtMinGradient.Text, out _) || !double.TryParse(edtDepthGuidance.Text, out _))
                {
                    App.Notifier.MakeToast("Gradient and Depth Guidance must be numbers", ToastLength.Short, NotificationType.Warning);
                    return;
                }
                // Both the view and the _PlotModel field get the new model, so the editor handlers
                // act on the plot being shown.
                plotView.Model = _PlotModel = this.CreatePlotModel();
            };

            swtGradient = view.FindViewById<Switch>(Resource.Id.swtGradient);
            // Changing the switch only swaps the engine; the plot on screen stays until Generate
            // is pressed again.
            swtGradient.CheckedChange += (sender, e) =>
            {
                var swcSender = sender as Switch;

                swcSender.Text = (e.IsChecked) ? "Smart Grade" : "Single Grade";

                this.InitSlope();
            };

            btnGradeEditor = view.FindViewById<Button>(Resource.Id.btnGradeEditor);
            // Stays disabled until CreatePlotModel has produced a model to edit.
            btnGradeEditor.Enabled = false;
            btnGradeEditor.Click += (sender, e) =>
            {
                SwitchViewTo(Resource.Id.linLayCustomGradeEdit);

                // Apply stays off in the editor until a custom grade validates and is applied in
                // btnStartCustomGrade_Click.
                _btnApplySlope.Enabled = false;
            };

            _btnStartCustomGrade = view.FindViewById(Resource.Id.btnStartCustomGrade) as Button;
            _btnStartCustomGrade.Click += this.btnStartCustomGrade_Click;
            _btnClearCustomGrade = view.FindViewById(Resource.Id.btnClearCustomGrade) as Button;
            _btnClearCustomGrade.Click += this._btnClearCustomGrade_Click;
            _btnAddAnchor = view.FindViewById<ToggleButton>(Resource.Id.btnAddAnchor);
            _btnAddAnchor.Click += _btnAddAnchor_Click;
            _btnRemoveAnchor = view.FindViewById<Button>(Resource.Id.btnRemoveAnchor);
            _btnRemoveAnchor.Click += _btnRemoveAnchor_Click;
            _btnMoveAnchor = view.FindViewById<ToggleButton>(Resource.Id.btnMoveAnchor);
            _btnMoveAnchor.Click += _btnMoveAnchor_Click;

            _btnApplySlope = view.FindViewById(Resource.Id.btnApplySlope) as Button;
            _btnApplySlope.Enabled = false;
            _btnApplySlope.Click += _btnApplyEditing_Click;
            _btnDiscardSlope = view.FindViewById(Resource.Id.btnDiscardSlope) as Button;
            _btnDiscardSlope.Click += _btnDiscardEditing_Click;
            _LinearLayoutSlopeIQ = view.FindViewById(Resource.Id.linLaySlopeIQ) as LinearLayout;
            _LinearLayoutSlopeEditor = view.FindViewById(Resource.Id.linLayCustomGradeEdit) as LinearLayout;

            // Cleared first, so a second OnCreateView on this instance does not keep layouts from
            // an earlier view.
            _ViewList.Clear();
            _ViewList.Add(_LinearLayoutSlopeIQ);
            _ViewList.Add(_LinearLayoutSlopeEditor);

            // Must come before the edtMinGradient.Text assignment below, because its TextChanged
            // handler reads _SlopeEngine.IsDownHill.
            this.InitSlope();

            LinearLayout linLayPlotView = (LinearLayout)view.FindViewById(Resource.Id.linLayPlotView);

            linLayPlotView.AddView(plotView);

            // The default gradient sign follows the engine's direction: "-0.1" downhill, "0.1"
            // uphill, and "0.0" when the engine's track is empty. Setting it also moves the slider
            // through TextChanged.
            edtMinGradient.Text = (_SlopeEngine.Track.Count() > 0) ? (_SlopeEngine.IsDownHill ? "-0.1" : "0.1") : "0.0";
            edtDepthGuidance.Text = "0";
            // An explicit cast, so a target fragment that does not implement IDialogListener
            // throws here.
            _DialogCallBack = (IDialogListener)this.TargetFragment;

            SwitchViewTo(Resource.Id.linLaySlopeIQ);

            // Anchor buttons start off; PlotModelSelectedAnchorChange and
            // btnStartCustomGrade_Click turn them on as needed.
            _btnMoveAnchor.Enabled = _btnRemoveAnchor.Enabled = _btnAddAnchor.Enabled = false;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Set the dimensions of the dialog
            Window window = this.Dialog.Window;
            DisplayMetrics dm = this.Resources.DisplayMetrics;

            // Sizes the dialog to the screen minus 80 px of width and 50 px of height, centred.
            window.SetLayout(dm.WidthPixels - 80, dm.HeightPixels - 50);
            window.SetGravity(GravityFlags.Center);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Runs on every teardown of the view, whether by Apply or Discard, and is gated only
            // by the last IsSolution.
            if (this.IsSolution)
                _DialogCallBack.onDialogPositiveClick(this);
        }

        private void InitSlope()
        {
            // Checked means "Smart Grade" and selects SmartFitSlopeEngine; unchecked selects
            // SimpleSlopeEngine. Both are given the current terrain list.
            if (swtGradient.Checked)
                _SlopeEngine = new SmartFitSlopeEngine(_TerrainPoints);
            else
                _SlopeEngine = new SimpleSlopeEngine(_TerrainPoints);
        }

        private PlotModelInteractive CreatePlotModel()
        {
            _SlopeEngine.MinGradient = Convert.ToDouble(edtMinGradient.Text);
            IsSolution = _SlopeEngine.IsSolution();
            // Shows a green check or a red X for the fit result, and the volume label follows the
            // same IsSolution value.
            imgSlopeSolution.SetImageResource((IsSolution) ? Resource.Drawable.grnCheckMark : Resource.Drawable.redX);
            lblVolume.Text = this.GetVolume();

            var plotModel = new PlotModelInteractive()
            {
                Title = "Smart Slope",
                Background = OxyPlot.OxyColors.Black,
                TextColor = OxyPlot.OxyColors.White,
            };

            // The X axis spans from the first to the last terrain profile point, so the profile
            // must not be empty here.
            plotModel.Axes.Add(new LinearAxis()
            {
                Position = AxisPosition.Bottom,
                Minimum = _SlopeEngine.TerrainProfile.First().X,
                Maximum = _SlopeEngine.TerrainProfile.Last().X
            });

            // The Y axis runs from the lowest proposed point up to the highest terrain point, so
            // both lines fit.
            plotModel.Axes.Add(new LinearAxis()
            {
                Position = AxisPosition.Left,
                Maximum = _SlopeEngine.TerrainProfile.OrderBy(o => o.Y).Last().Y,
                Minimum = _SlopeEngine.ProposedProfile.OrderBy(o => o.Y).First().Y
            });

            // Handlers are attached to each new model, and each Generate produces a new model.
            plotModel.OnSelectedAnchorChange += PlotModelSelectedAnchorChange;
            plotModel.OnAnchorsUpdated += PlotModelAnchorsUpdated;

            // -- Terrain
            LineSeries terrainProfileSeries = new LineSeries("TerrainProfile")
            {
                Title = "Terrain Profile",
                MarkerType = OxyPlot.MarkerType.None,
                MarkerSize = 2,
                MarkerStroke = OxyPlot.OxyColors.SaddleBrown,
                Color = OxyPlot.OxyColors.SaddleBrown,
                LineStyle = OxyPlot.LineStyle.Solid,
                StrokeThickness = 4.0d
            };

            if (_SlopeEngine.TerrainProfile != null)
                foreach (var o in _SlopeEngine.TerrainProfile)
                    terrainProfileSeries.Points.Add(new OxyPlot.DataPoint(o.X, o.Y));

            plotModel.Series.Add(terrainProfileSeries);

            // -- Proposed Track
            LineSeries proposedProfileSeries = new LineSeries("BestFitProfile")
            {
                Title = "Best-Fit Profile",
                MarkerType = OxyPlot.MarkerType.Star,
                MarkerSize = 2,
                MarkerStroke = OxyPlot.OxyColors.Green,
                Color = OxyPlot.OxyColors.LimeGreen,
                StrokeThickness = 4.0d
            };

            if (_SlopeEngine.ProposedProfile != null)
                foreach (var o in _SlopeEngine.ProposedProfile)
                    proposedProfileSeries.Points.Add(new OxyPlot.DataPoint(o.X, o.Y));

            plotModel.Series.Add(proposedProfileSeries);

            // -- Depth Guiding
            LineSeries depthGuidingProfileSeries = new LineSeries("DepthGuidance")
            {
                Title = "Depth Guidance",
                MarkerType = OxyPlot.MarkerType.None,
                MarkerStroke = OxyPlot.OxyColors.SandyBrown,
                Color = OxyPlot.OxyColors.SandyBrown,
                LineStyle = OxyPlot.LineStyle.Dash,
                StrokeThickness = 2.0d
            };

            // Depth is typed in the minor unit and converted to App.SemiMajorUnit, then subtracted
            // from every terrain height. The dashed line therefore runs that far below the
            // terrain, and a depth of 0 draws it on the terrain line.
            var depthGuidance = new Distance() { Value = Convert.ToDouble(edtDepthGuidance.Text), Units = App.MinorUnit };
            depthGuidance = depthGuidance.Convert(App.SemiMajorUnit);
            if (_SlopeEngine.TerrainProfile != null)
                foreach (var o in _SlopeEngine.TerrainProfile)
                    depthGuidingProfileSeries.Points.Add(new OxyPlot.DataPoint(o.X, (double)(o.Y - depthGuidance)));

            plotModel.Series.Add(depthGuidingProfileSeries);

            // -- User-Graded Profile
            _CustomSeries = new LineSeries(UserGradeSeriesName)
            {
                Title = "User-Grade Profile",
                MarkerType = OxyPlot.MarkerType.Star,
                MarkerSize = 2,
                MarkerStroke = OxyPlot.OxyColors.Green,
                Color = OxyPlot.OxyColors.Purple,
                StrokeThickness = 4.0d
            };
            // Starts empty; PlotModelAnchorsUpdated fills it while the user places anchors.
            plotModel.Series.Add(_CustomSeries);

            // Results are copied out only for a solution; otherwise the properties keep whatever
            // an earlier solution left.
            if (IsSolution)
            {
                this.ProposedTrack = _SlopeEngine.GetProposedTrack();
                this.ProposedProfile = _SlopeEngine.ProposedProfile.ToList();
                this.TerrainProfile = _SlopeEngine.TerrainProfile.ToList();
            }

            // Enables both buttons even when there is no solution, so the user can draw a grade by
            // hand.
            btnGradeEditor.Enabled = true;
            _btnApplySlope.Enabled = true;

            return plotModel;
        }

        private string GetVolume()
        {
            // Gives "-" when there is no solution or the engine returns no volume.
            if (IsSolution)
            {
                var value = _SlopeEngine.GetImplementExcavationVolume(App.SwathWidth);

                if (value != null)
                {
                    // With imperial swath units the value is treated as cubic feet and shown in
                    // cubic yards; otherwise it is shown as cubic metres, to two decimals.
                    if (Distance.IsImperial(App.SwathWidth.Units))
                    {
                        return $"{Conversion.CubicFeetToCubicYards(value.Value).ToString("0.00")} yd³";
                    }
                    else
                    {
                        return $"{value.Value.ToString("0.00")} m³";
                    }
                }
            }

            return "-";
        }

        /// <summary>
        /// Shows only the layout whose Id matches, hides the rest, and puts the shown layout's Tag
        /// into the dialog title.
        /// </summary>
        private void SwitchViewTo(int resourceId)
        {
            foreach (var v in _ViewList)
            {
                if (v.Id == resourceId)
                {
                    v.Visibility = ViewStates.Visible;

                    Dialog.SetTitle(v.Tag?.ToString());
                }
                else
                    v.Visibility = ViewStates.Gone;
            }
        }

        private bool IsActiveView(int resourceId)
        {
            // SingleOrDefault returns false for an unknown id; it would throw if two layouts in
            // the list shared an id.
            var view = _ViewList.SingleOrDefault(v => v.Id == resourceId);

            if (view == null) return false;

            return view.Visibility == ViewStates.Visible;
        }

        #region "Editor Events"
        /// <summary>
        /// Start/Stop toggle for drawing anchors. Start disables Apply and Discard and lets the
        /// user add anchors. Stop validates the anchors, applies the grade if they pass, and
        /// restores Discard either way.
        /// </summary>
        private void btnStartCustomGrade_Click(object sender, EventArgs e)
        {
            if (_PlotModel != null)
            {

                if (!_PlotModel.IsUserModeEnabled)
                {
                    _btnStartCustomGrade.Text = "Stop";
                    // Both exit buttons stay off while editing, so the dialog cannot close
                    // mid-edit.
                    _btnApplySlope.Enabled = _btnDiscardSlope.Enabled = false;
                    _PlotModel.EnableUserMode(UserGradeSeriesName);
                    _btnAddAnchor.Enabled = true;
                }
                else
                {
                    _btnStartCustomGrade.Text = "Start";
                    // Apply is enabled only when validation passes, i.e. when there are at least
                    // two anchors.
                    if (this.ValidateCustomGrade())
                    {
                        this.ApplyCustomGrade();

                        _btnApplySlope.Enabled = true;
                    }
                    _btnDiscardSlope.Enabled = true;
                    _PlotModel.DisableUserMode();
                    _btnAddAnchor.Enabled = false;
                }
            }
        }

        private void _btnClearCustomGrade_Click(object sender, EventArgs e)
        {
            _PlotModel.ClearAllAnchors();
        }

        private void PlotModelSelectedAnchorChange(object sender, AnchorPoint e)
        {
            if (e == null)
            {
                // Remove and Move are usable only while an anchor is selected.
                _btnRemoveAnchor.Enabled = _btnMoveAnchor.Enabled = false;
            }
            else
            {
                _btnRemoveAnchor.Enabled = _btnMoveAnchor.Enabled = true;
            }
        }

        private void PlotModelAnchorsUpdated(object sender, EventArgs e)
        {
            // Rebuilds the user-grade line from scratch in anchor order, which is what
            // ValidateCustomGrade relies on when it indexes the first and last points.
            _CustomSeries.Points.Clear();

            _PlotModel.ActiveSeriesAnchors.ForEach(a =>
            {
                _CustomSeries.Points.Add(a.ToDataPoint());
            });

            _PlotModel.InvalidatePlot(true);

            // Pops both toggles back out once an add or move has finished.
            _btnAddAnchor.Checked = _btnMoveAnchor.Checked = false;
        }

        private void _btnMoveAnchor_Click(object sender, EventArgs e)
        {
            // Checked puts the model into anchor edit mode; unchecking cancels the pending move.
            if (_btnMoveAnchor.Checked)
                _PlotModel.AnchorMode = AnchorMode.Edit;
            else
                _PlotModel.CancelAnchor();
        }

        private void _btnRemoveAnchor_Click(object sender, EventArgs e)
        {
            _PlotModel.RemoveSelectedAnchor();
        }

        private void _btnAddAnchor_Click(object sender, EventArgs e)
        {
            // Checked starts placing a new anchor; unchecking cancels it.
            if (_btnAddAnchor.Checked)
                _PlotModel.AddAnchor(AnchorPoint.Create());
            else
                _PlotModel.CancelAnchor();
        }
        #endregion

        #region "Button Control"
        private void _btnDiscardEditing_Click(object sender, EventArgs e)
        {
            // In the editor, Discard drops the anchors and returns to the fit panel. On the fit
            // panel it clears the results and closes the dialog.
            if (this.IsActiveView(Resource.Id.linLayCustomGradeEdit))
            {
                this._btnClearCustomGrade_Click(sender, e);

                this.SwitchViewTo(Resource.Id.linLaySlopeIQ);
            }
            else if (this.IsActiveView(Resource.Id.linLaySlopeIQ))
            {
                ProposedTrack?.Clear();
                ProposedProfile?.Clear();
                TerrainProfile?.Clear();
                this.Dismiss();
            }
        }

        private void _btnApplyEditing_Click(object sender, EventArgs e)
        {
            // Anchors are cleared, but ProposedTrack and the profiles set by ApplyCustomGrade are
            // kept for the listener.
            this._btnClearCustomGrade_Click(sender, e);

            this.Dismiss();
        }
        #endregion
        #region "Custom Grade"
        /// <summary>
        /// Verify the custom grade edits.
        /// </summary>
        private bool ValidateCustomGrade()
        {
            var result = false;

            // At least two anchors are needed, because the end extensions use the second anchor's
            // grade and the last anchor's grade.
            if (_PlotModel.ActiveSeriesAnchors.Count > 1)
            {
                // -- First point needs to touch the first terrain point
                if (_PlotModel.ActiveSeriesAnchors.First().X > 0d)
                {
                    var p = _PlotModel.ActiveSeriesAnchors.First();
                    // Extends the line back to X = 0 along the second anchor's grade. The grade is
                    // negated because the step runs backwards over the gap p.X.
                    var heightChange = GeoUtils.GetHeight(-_PlotModel.ActiveSeriesAnchors.Skip(1).First().Grade, p.X);

                    p.X = 0;
                    p.Y += heightChange;

                    // Index 0 of _CustomSeries matches the first anchor, because
                    // PlotModelAnchorsUpdated adds points in anchor order.
                    _CustomSeries.Points[0] = p.ToDataPoint();
                }

                // -- Last point needs to touch the last terrain point
                if (_PlotModel.ActiveSeriesAnchors.Last().X < _SlopeEngine.TerrainProfile.Last().X)
                {
                    var p = _PlotModel.ActiveSeriesAnchors.Last();
                    // Extends the line forward to the last terrain X along the last anchor's own
                    // grade, over the remaining horizontal gap.
                    var heightChange = GeoUtils.GetHeight(p.Grade, _SlopeEngine.TerrainProfile.Last().X - p.X);

                    p.Y += heightChange;
                    p.X = _SlopeEngine.TerrainProfile.Last().X;

                    _CustomSeries.Points[_CustomSeries.Points.Count - 1] = p.ToDataPoint();
                }

                result = true;
            }
            else
                App.Notifier.MakeToast("Not enough Anchors, please add more then one anchor points!", ToastLength.Short, NotificationType.Warning);

            // Redraws in both cases, so the adjusted end points or the unchanged line are shown.
            _PlotModel.InvalidatePlot(true);

            return result;
        }

        private void ApplyCustomGrade()
        {
            // Called from the editor's Stop button, so the anchors become a
            // ReverseTrackSlopeEngine that later Generate clicks also use.
            if (this.IsActiveView(Resource.Id.linLayCustomGradeEdit))
                _SlopeEngine = new ReverseTrackSlopeEngine(_TerrainPoints, _PlotModel.ActiveSeriesAnchors.Select(a => a.ToPointD()).ToArray());

            if (_SlopeEngine.IsSolution())
            {
                this.ProposedTrack = _SlopeEngine.GetProposedTrack();
                this.ProposedProfile = _SlopeEngine.ProposedProfile.ToList();
                this.TerrainProfile = _SlopeEngine.TerrainProfile.ToList();

                // GetVolume checks the IsSolution property set by the last CreatePlotModel, not
                // the result of the IsSolution() call above.
                lblVolume.Text = this.GetVolume();
            }
        }
        #endregion
    }
}
