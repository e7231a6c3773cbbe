/*
 * Extends an OxyPlot model so the user can add, drag, select and delete anchor points for a named
 * series, with each anchor labelled by its grade from the previous anchor. Anchors are kept per
 * series name, and `ActiveSeriesName` chooses the list that edits act on; it must be set, as
 * `EnableUserMode` does, before methods that index the dictionary directly. `EnableUserMode` turns
 * off axis panning and hooks the touch events. In New or Edit mode a drag moves the current
 * anchor, and releasing it sorts the anchors by X, relabels them and returns to Select. In Select
 * mode a tap selects the nearest anchor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelleTia;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace CaltaNo.Oxy
{
    public class PlotModelInteractive : PlotModel
    {
        /// <summary>
        /// Maps a series name to its anchors; after each committed move or removal the active list
        /// is sorted by X, so list order matches left-to-right order.
        /// </summary>
        private Dictionary<string, List<AnchorPoint>> _SeriesAnchors;
        private string _ActiveSeriesName = string.Empty;
        private AnchorPoint _CurrentAnchor;

        /// <summary>
        /// Raised each time `CurrentAnchor` changes, with the new anchor or null.
        /// </summary>
        public EventHandler<AnchorPoint> OnSelectedAnchorChange;
        public EventHandler OnAnchorsUpdated;

        public PlotModelInteractive()
        {
            _SeriesAnchors = new Dictionary<string, List<AnchorPoint>>();

            AnchorMode = Oxy.AnchorMode.Select;
            SelectedAnchorColor = OxyColors.DarkCyan;
        }

        public bool IsUserModeEnabled { get; protected set; }

        public AnchorMode AnchorMode { get; set; }

        public string ActiveSeriesName
        {
            get { return _ActiveSeriesName; }
            // The first use of a name creates an empty anchor list, so later lookups by the active
            // name find an entry.
            set
            {
                _ActiveSeriesName = value;
                if (!_SeriesAnchors.ContainsKey(value)) _SeriesAnchors.Add(value, new List<AnchorPoint>());
            }
        }

        public AnchorPoint CurrentAnchor
        {
            get { return _CurrentAnchor; }
            private set
            {
                // Setting the same anchor again does nothing. A new value raises
                // `OnSelectedAnchorChange` and then recolours the anchors, and null leaves every
                // anchor in the default colour.
                if (value != _CurrentAnchor)
                {
                    _CurrentAnchor = value;
                    OnSelectedAnchorChange?.Invoke(this, value);
                    SelectAnchor(value);
                }
            }
        }

        public OxyColor SelectedAnchorColor { get; set; }

        public List<AnchorPoint> ActiveSeriesAnchors
        {
            get
            {
                // Returns null until a list exists for the active name, for example while the name
                // is still the initial empty string.
                if (!_SeriesAnchors.ContainsKey(_ActiveSeriesName)) return null;
                return _SeriesAnchors[_ActiveSeriesName];
            }
        }

        /// <summary>
        /// Series of other types are skipped.
        /// </summary>
        private LineSeries ActiveLineSeries => Series.FirstOrDefault(s => (s as LineSeries)?.Name == _ActiveSeriesName) as LineSeries;

        public void EnableUserMode(string seriesName)
        {
            ActiveSeriesName = seriesName;

            // Panning is switched off so a drag moves an anchor instead of the view.
            Axes.ToList().ForEach(a => a.IsPanEnabled = false); //Disable panning when editing anchors

            TouchStarted += PlotModelInteractive_TouchStarted;
            TouchDelta += PlotModelInteractive_TouchDelta;
            TouchCompleted += PlotModelInteractive_TouchCompleted;

            IsUserModeEnabled = true;
        }

        public void DisableUserMode()
        {
            Axes.ToList().ForEach(a => a.IsPanEnabled = true); //Enable panning

            TouchStarted -= PlotModelInteractive_TouchStarted;
            TouchDelta -= PlotModelInteractive_TouchDelta;
            TouchCompleted -= PlotModelInteractive_TouchCompleted;

            IsUserModeEnabled = false;
        }

        /// <summary>
        /// Inserts the anchor just after the current one, or appends it when none is selected: with
        /// [A, B, C] and B selected, the result is [A, B, new, C]. The anchor is not added to the
        /// plot here; the next touch start adds it to `Annotations`. Nothing happens when no active
        /// series is set.
        /// </summary>
        public void AddAnchor(AnchorPoint newAnchor)
        {
            if (!PreEditValidation()) return;

            AnchorMode = Oxy.AnchorMode.New;

            if (CurrentAnchor != null)
            {
                int selectedIndex = GetAnchorIndex(_CurrentAnchor);
                // If the current anchor is not found in the active list, the new anchor is not
                // inserted but still becomes current.
                if (selectedIndex >= 0) _SeriesAnchors[_ActiveSeriesName].Insert(selectedIndex + 1, newAnchor);
            }
            else
                _SeriesAnchors[_ActiveSeriesName].Add(newAnchor);

            CurrentAnchor = newAnchor;
        }

        public void RemoveSelectedAnchor()
        {
            // The selection is cleared only when the anchor was found and removed.
            if (RemoveAnchor(CurrentAnchor)) CurrentAnchor = null;
        }

        public void CancelAnchor()
        {
            if (CurrentAnchor != null)
            {
                // A new anchor that has not been committed is taken off the plot and out of the
                // series' anchors; an existing anchor stays.
                if (AnchorMode == Oxy.AnchorMode.New) { Annotations.Remove(CurrentAnchor); ActiveSeriesAnchors.Remove(CurrentAnchor); }
            }
            AnchorMode = Oxy.AnchorMode.Select;
            CurrentAnchor = null;
        }

        public void SelectAnchor(AnchorPoint anchor)
        {
            // All anchors get the default colour first, so at most one anchor shows the selected
            // colour.
            DeselectAllAnhors();
            if (anchor != null)
            {
                anchor.Stroke = anchor.Fill = SelectedAnchorColor;
                InvalidatePlot(true);
            }
        }

        public void DeselectAllAnhors()
        {
            _SeriesAnchors[ActiveSeriesName].ForEach(a => a.Fill = a.Stroke = AnchorPoint.DefaultColor);
            InvalidatePlot(true);
        }

        /// <summary>
        /// Returns the active anchor closest to the touch, measured in data coordinates, with no
        /// distance limit: any tap selects some anchor when the list is not empty. Returns null
        /// when the list is empty.
        /// </summary>
        public AnchorPoint LocateAnchor(ScreenPoint screenPt)
        {
            AnchorPoint result = null;

            List<AnchorPoint> anchors = _SeriesAnchors[_ActiveSeriesName];
            if (anchors != null && anchors.Count > 0)
            {
                // When no axes are found at the point, this is a default `PointD` with no
                // transform applied.
                PointD localPt = ConvertFrom(screenPt);
                double minDist = double.MaxValue;

                foreach (AnchorPoint a in anchors)
                {
                    double dist = PointD.Length(a.ToPointD(), localPt);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        result = a;
                    }
                }
            }
            return result;
        }

        public void ClearAllAnchors()
        {
            // Clears the active line series' points and removes the anchors of every series from
            // the plot, but empties only the active series' anchor list.
            ActiveLineSeries?.Points.Clear();
            ClearAllAnchorsOnPlot();

            ActiveSeriesAnchors?.Clear();
            CurrentAnchor = null;
        }

        private bool RemoveAnchor(AnchorPoint anchor)
        {
            bool result = false;
            if (anchor != null)
            {
                int index = GetAnchorIndex(anchor);
                if (index >= 0)
                {
                    // The anchor is removed from both the list and the plot; `UpdateAnchors` then
                    // re-sorts and relabels, because the anchor after the removed one now has a
                    // different previous anchor.
                    _SeriesAnchors[_ActiveSeriesName].RemoveAt(index);
                    Annotations.Remove(anchor);

                    InvalidatePlot(true);
                    result = true;

                    UpdateAnchors();
                }
            }
            return result;
        }

        private void ClearAllAnchorsOnPlot()
        {
            foreach (List<AnchorPoint> aPs in _SeriesAnchors.Values)
            {
                foreach (AnchorPoint a in aPs) Annotations.Remove(a);
            }
            InvalidatePlot(true);
        }

        private PointD ConvertFrom(ScreenPoint screenPt)
        {
            PointD result = new PointD();

            // `GetAxesFromPoint` finds the axes under the screen point, and `InverseTransform`
            // converts screen positions into data values on those axes.
            GetAxesFromPoint(screenPt, out Axis x, out Axis y);

            if (x != null && y != null)
            {
                result.X = x.InverseTransform(screenPt.X);
                result.Y = y.InverseTransform(screenPt.Y);
            }

            return result;
        }

        private bool PreEditValidation()
        {
            if (string.IsNullOrEmpty(ActiveSeriesName)) return false;
            return true;
        }

        private int GetAnchorIndex(AnchorPoint anchor)
        {
            // Anchors are matched by `Id`, not by reference.
            return ActiveSeriesAnchors.FindIndex(a => a.Id == anchor.Id);
        }

        private void UpdateAnchor(AnchorPoint anchor, ScreenPoint screenPt)
        {
            // If no axes are found the anchor keeps its position, but its text and the plot are
            // still refreshed.
            GetAxesFromPoint(screenPt, out Axis x, out Axis y);

            if (x != null && y != null)
            {
                anchor.X = x.InverseTransform(screenPt.X);
                anchor.Y = y.InverseTransform(screenPt.Y);
            }
            UpdateAnchorText(anchor);

            InvalidatePlot(true);
        }

        private void UpdateAnchors()
        {
            // Sorting by X makes each anchor's previous list entry its left neighbour, which the
            // grade labels rely on.
            _SeriesAnchors[_ActiveSeriesName].Sort((a, b) => a.X.CompareTo(b.X));

            ActiveSeriesAnchors.ForEach(a => UpdateAnchorText(a));
            OnAnchorsUpdated?.Invoke(this, new EventArgs());
        }

        private void UpdateAnchorText(AnchorPoint anchor)
        {
            if (ActiveSeriesAnchors.Count > 0)
            {
                // The grade is taken from the anchor before this one in list order. The first
                // anchor has no predecessor and gets an empty label. During a drag the list is not
                // yet re-sorted, so the previous entry may not be the left neighbour.
                int i = GetAnchorIndex(anchor);
                if (i > 0)
                {
                    AnchorPoint previousAnchor = ActiveSeriesAnchors[i - 1];
                    anchor.Grade = PointD.GetGradient(previousAnchor.ToPointD(), anchor.ToPointD());
                    // The grade is shown with three decimal places, for example 0.125.
                    anchor.Text = anchor.Grade.ToString("0.000");
                }
                else
                {
                    anchor.Text = "";
                }

                anchor.FontWeight = OxyPlot.FontWeights.Bold;
                anchor.FontSize = DefaultFontSize + 2;

                anchor.TextVerticalAlignment = VerticalAlignment.Bottom;
            }
        }

        private void PlotModelInteractive_TouchStarted(object sender, OxyTouchEventArgs e)
        {
            if (AnchorMode == Oxy.AnchorMode.New && _CurrentAnchor != null)
            {
                // Putting the new anchor on the plot at touch start makes it visible as soon as
                // the drag begins.
                Annotations.Add(_CurrentAnchor); //Add annotation if new anchor is created.
            }
        }

        private void PlotModelInteractive_TouchDelta(object sender, OxyTouchEventArgs e)
        {
            if (AnchorMode == Oxy.AnchorMode.New || AnchorMode == Oxy.AnchorMode.Edit)
            {
                if (_CurrentAnchor != null) UpdateAnchor(_CurrentAnchor, e.Position);
            }
        }

        private void PlotModelInteractive_TouchCompleted(object sender, OxyTouchEventArgs e)
        {
            if (AnchorMode == Oxy.AnchorMode.New || AnchorMode == Oxy.AnchorMode.Edit)
            {
                if (_CurrentAnchor != null)
                {
                    UpdateAnchor(_CurrentAnchor, e.Position);
                    UpdateAnchors();

                    // Returning to Select ends the edit, so the next tap selects an anchor instead
                    // of moving this one.
                    AnchorMode = Oxy.AnchorMode.Select;
                }
            }
            else if (AnchorMode == Oxy.AnchorMode.Select)
            {
                // In Select mode a completed touch selects the nearest anchor, which raises the
                // change event and highlights it.
                CurrentAnchor = LocateAnchor(e.Position);
            }
        }
    }
}
