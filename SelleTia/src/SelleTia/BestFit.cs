/*
 * Fits a straight-line depth profile beneath a surveyed track, one piece at a time.
 * GetTrackProfiles turns Track into points of cumulative distance and altitude, plus three copies
 * offset down by MinDepth, MaxDepth and TargetDepth. IsSolution repeatedly fits a least-squares
 * line to a window of the remaining target points and checks it with ValidateFit and IsCloseFit.
 * It locks accepted windows into segments, joins consecutive segments at their intersection and
 * concatenates their points into ProposedProfile. GetProposedTrack turns that profile back into
 * coordinates, so it needs a prior IsSolution run that set ProposedProfile and TargetDepthProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    /// <summary>
    /// Segmented least-squares slope engine; the results of the last IsSolution call stay in the
    /// profile properties and in BestFitSegments.
    /// </summary>
    [Obsolete("Deprecated use SmartFitSlope")]
    public class BestFit : BaseSlopeEngine
    {
        /// <summary>
        /// Shallow limit of the band; GetTrackProfiles converts it from inches to feet and
        /// subtracts it from each altitude to build MinDepthProfile.
        /// </summary>
        public Distance MinDepth { get; set; }
        /// <summary>
        /// Deep limit of the band; a fitted point below MaxDepthProfile fails ValidateFit.
        /// </summary>
        public Distance MaxDepth { get; set; }
        /// <summary>
        /// Allowed total vertical gap between a fitted line and the target points, as a percent of
        /// the window's horizontal span (see IsCloseFit).
        /// </summary>
        public double FitTolerance { get; set; }

        /// <summary>
        /// Segments accepted by the last IsSolution run; their Points lists are edited in place
        /// while neighbouring segments are joined.
        /// </summary>
        private List<Segment> _Segments;

        /// <summary>
        /// Terrain altitude minus MinDepth at each track point, set by IsSolution.
        /// </summary>
        public PointD[] MinDepthProfile { get; private set; }

        public PointD[] MaxDepthProfile { get; private set; }

        /// <summary>
        /// Terrain minus TargetDepth; its X values are the track's cumulative distances, which
        /// GetProposedTrack matches against.
        /// </summary>
        public PointD[] TargetDepthProfile { get; private set; }

        /// <summary>
        /// Copies the list into a new array, but the Segment objects are shared with the engine.
        /// </summary>
        public Segment[] BestFitSegments => _Segments.ToArray();

        /// <summary>
        /// Defaults to a band from 20 to 80 inches below the terrain, a 40-inch target and a 1
        /// percent closeness tolerance.
        /// </summary>
        public BestFit()
        {
            MinDepth = "20 in";
            MaxDepth = "80in";
            TargetDepth = "40in";
            MinGradient = 0.1;
            FitTolerance = 1;
            Track = new List<Coordinates>();
            _Segments = new List<Segment>();
        }

        public override bool IsSolution()
        {
            var sts = false;

            PointD[] localCenterProfile = null;
            PointD[] localMinDepthProfile = null;
            PointD[] localMaxDepthProfile = null;
            PointD[] localTargetDepthProfile = null;
            try
            {
                // Throws on an empty Track; the catch below then makes the method return false.
                GetTrackProfiles(out localCenterProfile, out localMinDepthProfile, out localMaxDepthProfile, out localTargetDepthProfile);
                {
                    TerrainProfile = localCenterProfile;
                    MinDepthProfile = localMinDepthProfile;
                    MaxDepthProfile = localMaxDepthProfile;
                    TargetDepthProfile = localTargetDepthProfile;

                    double gradient = 0;
                    double intercept = 0;
                    List<PointD> centerProfile = new List<PointD>();
                    List<PointD> minDepthProfile = new List<PointD>();
                    List<PointD> maxDepthProfile = new List<PointD>();
                    List<PointD> targetDepthProfile = new List<PointD>();

                    centerProfile.AddRange(localCenterProfile);
                    minDepthProfile.AddRange(localMinDepthProfile);
                    maxDepthProfile.AddRange(localMaxDepthProfile);
                    targetDepthProfile.AddRange(localTargetDepthProfile);

                    List<PointD> accBestFit = new List<PointD>();
                   

                    // len is the number of points not yet locked into a segment, and pass is how
                    // many of them are dropped from the end of the current window, so each window
                    // covers the first len - pass remaining points.
                    int len = localMinDepthProfile.Length;
                    // Each rejected fit shrinks the window by five points: with 23 points left,
                    // windows of 23, 18, 13, 8 and 3 points are tried, and at pass 25 the loop
                    // ends.
                    int step = 5;

                    int pass = 0;

                    int validateResult = 0;

                    // Intercept of the last accepted fit, used as the fixed intercept when a short
                    // tail is steepened below.
                    double accIntercept = 0;
                    double score = 100;

                    _Segments.Clear();
                    int iteration = 0;
                    // Runs until every point is covered or the window has shrunk to nothing.
                    while (pass < len && accBestFit.Count() < centerProfile.Count())
                    {
                        // The regression runs over the target-depth points alone; the empty second
                        // array adds nothing.
                        PointD[] bestFit = GetBestFit(targetDepthProfile.Take(len-pass).ToArray(),new PointD[0], out gradient, out intercept);
                        // Both bounds are cut to the fit's length, so ValidateFit compares point
                        // by point: -1 means inside the band, -2 means the grade fails
                        // MinGradient, and any other value is the first failing index.
                        validateResult = ValidateFit(bestFit, minDepthProfile.Take(len - pass).ToArray(), maxDepthProfile.Take(len - pass).ToArray());

                        // A line inside the band is accepted only if it also stays within
                        // FitTolerance of the target points; otherwise it is treated as a band
                        // failure and the window shrinks.
                        if (validateResult == -1)
                        {
                           validateResult = IsCloseFit(targetDepthProfile.Take(len - pass).ToArray(), bestFit, FitTolerance, out score) ? -1 : 0;
                        }

                        if (validateResult == -1)
                        {
                            // Locks the window: the remaining profiles are rebuilt from the full
                            // arrays past the locked count, so the next window starts right after
                            // this one.
                            accBestFit.AddRange(bestFit);
                            pass = 0;
                            minDepthProfile = localMinDepthProfile.Skip(accBestFit.Count).ToList();
                            maxDepthProfile = localMaxDepthProfile.Skip(accBestFit.Count).ToList();
                            targetDepthProfile = localTargetDepthProfile.Skip(accBestFit.Count).ToList();
                            accIntercept = intercept;
                            _Segments.Add(new Segment(bestFit.ToList()));
                        }
                        else if (validateResult == -2)
                        {
                            // A too-flat line over fewer than ten remaining points is kept and
                            // steepened instead of shrinking the window further; if no steeper
                            // line stays in the band, the whole solve fails.
                            if (len < 10)
                            {
                                PointD[] tmpBestFit = bestFit.ToArray();

                                // Starts from MinGradient divided by 100, so 0.1 becomes a slope
                                // of 0.001, which OptimizeSlope moves away from zero by 0.0002 per
                                // valid step.
                                var mingradient = MinGradient / 100d;

                                var foundFit = OptimizeSlope(minDepthProfile.Take(len - pass).ToArray(), maxDepthProfile.Take(len - pass).ToArray(), ref tmpBestFit, ref mingradient, accIntercept);

                                if (foundFit)
                                {
                                    accBestFit.AddRange(tmpBestFit);
                                    pass = 0;
                                    minDepthProfile = localMinDepthProfile.Skip(accBestFit.Count).ToList();
                                    maxDepthProfile = localMaxDepthProfile.Skip(accBestFit.Count).ToList();
                                    targetDepthProfile = localTargetDepthProfile.Skip(accBestFit.Count).ToList();
                                    _Segments.Add(new Segment(tmpBestFit.ToList()));
                                }
                                else
                                {
                                    throw new ApplicationException("No Solution");
                                }
                            }
                            else
                            {
                                // For a longer too-flat window, the last locked point is handed
                                // back to the remaining profiles so the next fit starts one point
                                // earlier and can take a different grade; a segment emptied this
                                // way ends the solve.
                                var lastLocked = accBestFit.Count - 1;
                                if (lastLocked > 0)
                                {
                                    minDepthProfile.Insert(0, localMinDepthProfile[lastLocked]);
                                    maxDepthProfile.Insert(0, localMaxDepthProfile[lastLocked]);
                                    targetDepthProfile.Insert(0, localTargetDepthProfile[lastLocked]);
                                    accBestFit.RemoveAt(lastLocked);
                                    _Segments.Last().Points.RemoveAt(_Segments.Last().Points.Count - 1);
                                    if (_Segments.Last().Points.Count == 0)
                                    {
                                        throw new ApplicationException("No Solution");
                                    }
                                }
                                else
                                {
                                    // With at most one locked point nothing is handed back, so
                                    // pass drops by one step and the window widens; from pass 0 it
                                    // goes negative and the solve fails.
                                    pass -= step;
                                    if (pass < 0)
                                    {
                                        throw new ApplicationException("No Solution");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A band crossing, or a fit that is not close enough, drops five more
                            // points from the end of the window.
                            pass += step;
                        }
                        // The remaining count changes whenever points are locked or handed back.
                        len = minDepthProfile.Count;

                        iteration++;
                        // Caps the loop at twice the track's point count; the exception is caught
                        // below and the method returns false.
                        if (iteration > (localTargetDepthProfile.Count() * 2))
                        {
                            throw new Exception("Race Condition");
                        }
                    }

                    // Handle intersection of consecutive Segments:
                    // move the end of the first Segment to the intersection point
                    // and carry the remaining points over onto the gradient of the other Segment
                    for (int i = 0; i < _Segments.Count - 1; i++)
                    {
                        Segment currentSegment = _Segments[i];
                        Segment nextSegment = _Segments[i + 1];

                        PointD intersectionP = new PointD();
                        // The intersection is computed from each segment's first and last points;
                        // when the call returns false, the pair is left unchanged.
                        if (PointD.LinesIntersect(currentSegment.Points.First(), currentSegment.Points.Last(), nextSegment.Points.First(), nextSegment.Points.Last(), out intersectionP))
                        {
                            var len1 = 0;
                            // Case 1, the intersection lies at or before the current segment's
                            // end: its points past the intersection are cut off, the intersection
                            // becomes its new end, and the cut points are re-projected onto the
                            // next segment's line and inserted in order at its front.
                            if (currentSegment.Points.Last().X >= intersectionP.X)
                            {
                                foreach (var point in currentSegment.Points)
                                {
                                    if (point.X > intersectionP.X)
                                        break;
                                    len1++;
                                }
                                // No point lies at or before the intersection, so the current
                                // segment would keep nothing.
                                if (len1 == 0)
                                {
                                    throw new ApplicationException("No Solution");
                                }
                                // len1 now counts the points past the intersection instead of
                                // those up to it.
                                len1 = currentSegment.Points.Count - len1;
                                var movedPoints = currentSegment.Points.Skip(currentSegment.Points.Count - len1).ToList();
                                currentSegment.Points.RemoveRange(currentSegment.Points.Count - len1, len1);
                                currentSegment.Points.Add(intersectionP);

                                var insertIndex = 0;

                                foreach (var point in movedPoints)
                                {
                                    var newPoint = point;
                                    // Walks back from the next segment's first point along its
                                    // Gradient, read as rise per 100 units of X: with a first
                                    // point at (100, 50), Gradient 2 and X 95, Y is 50 - 5 * 2 /
                                    // 100 = 49.9.
                                    newPoint.Y = nextSegment.Points.First().Y - (nextSegment.Points.First().X - newPoint.X) * nextSegment.Gradient / 100;
                                    nextSegment.Points.Insert(insertIndex++, newPoint);
                                }
                            }
                            else if (currentSegment.Points.Last().X <= intersectionP.X && nextSegment.Points.First().X >= intersectionP.X)
                            {
                                // Case 2, the intersection falls in the gap between the segments,
                                // so it only extends the current segment.
                                currentSegment.Points.Add(intersectionP);
                            }
                            else if (nextSegment.Points.First().X <= intersectionP.X && nextSegment.Points.Last().X >= intersectionP.X)
                            {
                                // Case 3, the intersection lies inside the next segment: its
                                // points up to the intersection are moved onto the current
                                // segment's line, then the intersection is appended.
                                foreach (var point in nextSegment.Points)
                                {
                                    if (point.X > intersectionP.X)
                                        break;
                                    len1++;
                                }
                                var movedPoints = nextSegment.Points.Take(len1).ToList();
                                nextSegment.Points.RemoveRange(0, len1);

                                foreach (var point in movedPoints)
                                {
                                    var newPoint = point;
                                    // Extends from the current segment's newest last point along
                                    // its Gradient per 100 units of X.
                                    newPoint.Y = currentSegment.Points.Last().Y + (newPoint.X - currentSegment.Points.Last().X) * currentSegment.Gradient / 100;
                                    currentSegment.Points.Add(newPoint);
                                }

                                currentSegment.Points.Add(intersectionP);
                            }
                            else
                            {
                                // Any other position of the intersection aborts the solve, and the
                                // catch turns that into a false result.
                                throw new ApplicationException("Intersection out of bounds");
                            }
                        }
                    }
                    // Success needs only one segment; the loop may have ended with trailing points
                    // still uncovered once the window shrank to nothing.
                    if (_Segments.Count > 0)
                    {
                        sts = true;
                    }
                    accBestFit.Clear();
                    // The final profile is the segments' points in order, including any
                    // intersection points added above.
                    _Segments.ForEach(s => accBestFit.AddRange(s.Points));

                    ProposedProfile = accBestFit.ToArray();
                }
            }
            catch (Exception)
            {
                // Any failure, including the No Solution exceptions and out-of-range indexing,
                // yields false, and ProposedProfile keeps its previous value.
                sts = false;
            }
            finally
            {
                // Reassigns three profiles from the locals; if GetTrackProfiles threw, these
                // become null while TargetDepthProfile keeps its earlier value.
                TerrainProfile = localCenterProfile;
                MinDepthProfile = localMinDepthProfile;
                MaxDepthProfile = localMaxDepthProfile;
            }

            return sts;

        }

        /// <summary>
        /// Sums the absolute vertical gaps at each index and compares the total with
        /// tolerancePercent of the X span: with a span of 200 and tolerance 1 the limit is 2, so
        /// five points each 0.5 apart, totalling 2.5, fail. score is the total gap per unit of
        /// span, and ptBestFit must be at least as long as ptTarget.
        /// </summary>
        bool IsCloseFit(PointD[] ptTarget, PointD[] ptBestFit, double tolerancePercent, out double score)
        {
            var sts = false;
            double totalGap = 0;
            var length = ptTarget.Last().X - ptTarget.First().X;

            for (int i = 0; i < ptTarget.Length; i++)
            {
                totalGap += Math.Abs(ptTarget[i].Y - ptBestFit[i].Y);
            }
            if (totalGap > (length * tolerancePercent / 100))
            {
                sts = false;
            }
            else
            {
                sts = true;
            }
            score = totalGap / length;
            return sts;
        }



        /// <summary>
        /// Fits one line through the minimum and maximum profiles together, sampled at the track's
        /// distances. If that line lies inside the band, OptimizeFit lifts and steepens it. Returns
        /// whether the first line was valid.
        /// </summary>
        bool ComputeSimpleSlope(out PointD[] profile, out PointD[] profileMin, out PointD[] profileMax, out PointD[] profileTarget, out PointD[] bestFit)
        {
            GetTrackProfiles(out profile, out profileMin, out profileMax, out profileTarget);
            double gradient, intercept;
            bestFit = GetBestFit(profileMin, profileMax, out gradient, out intercept);
            bool sts = ValidateFit(bestFit, profileMin, profileMax) == -1;

            if (sts)
            {
                OptimizeFit(profileMin, profileMax, ref bestFit, ref gradient, ref intercept);
            }

            return sts;
        }

        /// <summary>
        /// Returns -1 when the line passes, -2 when its grade from first to last point does not go
        /// past MinGradient in MinGradient's direction, and otherwise the index of the first
        /// failure, with 0 also covering a grade that is NaN. With MinGradient 0.1 a grade of 0.1
        /// or less fails, with -0.1 a grade of -0.1 or more fails, and with 0 the grade check is
        /// skipped.
        /// </summary>
        int ValidateFit(PointD[] bestFit, PointD[] profileMin, PointD[] profileMax)
        {
            var result = -1;

            var computedGrade = GeoUtils.CalculateGradient(bestFit.First().Y, bestFit.Last().Y, bestFit.Last().X - bestFit.First().X);

            // A single point gives no line and no grade, so it fits nothing.
            if (double.IsNaN(computedGrade))
                return 0;

            if ((MinGradient > 0 && computedGrade <= MinGradient) || (MinGradient < 0 && computedGrade >= MinGradient))
                return -2;

            // Arrays of different lengths are compared as polylines, and the result is the index
            // of the first fitted piece that crosses either bound.
            if (bestFit.Length != profileMin.Length)
            {
                PointD point = new PointD();
                for (int i = 0; i < bestFit.Length - 1; i++)
                {
                    var p1 = bestFit[i];
                    var p2 = bestFit[i + 1];

                    for (int j = 0; j < profileMin.Length - 1; j++)
                    {
                        if (PointD.LineSegementsIntersect(p1, p2, profileMin[j], profileMin[j + 1], out point))
                        {
                            result = i;
                            break;
                        }

                        if (PointD.LineSegementsIntersect(p1, p2, profileMax[j], profileMax[j + 1], out point))
                        {
                            result = i;
                            break;
                        }
                    }

                    if (result != -1)
                        break;
                }
            }
            else
            {
                // With equal lengths, a point below the max-depth line is too deep and one above
                // the min-depth line is too shallow; the first such index is returned.
                for (int i = 0; i < bestFit.Length; i++)
                {
                    if (bestFit[i].Y < profileMax[i].Y)
                    {
                        result = i;
                        break;
                    }
                    else if (bestFit[i].Y > profileMin[i].Y)
                    {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ordinary least-squares line through the points of both arrays: m = sum((x - avgX)(y -
        /// avgY)) / sum((x - avgX)^2) and c = avgY - m * avgX, so (0,0), (10,1), (20,2) give m =
        /// 0.1 and c = 0. The line is sampled only at the first array's X values. A single point,
        /// or points that all share one X, make Num and Den zero and m NaN.
        /// </summary>
        PointD[] GetBestFit(PointD[] profileMin, PointD[] profileMax, out double m, out double c)
        {
            List<PointD> points = new List<PointD>();
            points.AddRange(profileMin);
            points.AddRange(profileMax);

            // Average X
            var avgX = points.Average(p => p.X);
            // Average Y
            var avgY = points.Average(p => p.Y);

            double Num = 0;
            double Den = 0;

            foreach (var p in points)
            {
                Num += (p.X - avgX) * (p.Y - avgY);
                Den += Math.Pow(p.X - avgX, 2);
            }

            m = Num / Den;
            c = avgY - m * avgX;

            var xs = profileMin.Select(i => i.X).ToArray();

            return CreateLine(xs, m, c);
        }

        /// <summary>
        /// Evaluates y = m * x + c at each given X and keeps the X values unchanged.
        /// </summary>
        PointD[] CreateLine(double[] x, double m, double c)
        {
            PointD[] bestFit = new PointD[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                bestFit[i].X = x[i];
                bestFit[i].Y = (m * x[i]) + c;
            }
            return bestFit;
        }

        /// <summary>
        /// X is the cumulative distance from the first track point and Y its altitude. The three
        /// bound profiles are copies with the depth, converted from inches to feet, subtracted from
        /// Y, so MaxDepthProfile lies lowest. An empty Track throws ArgumentException.
        /// </summary>
        void GetTrackProfiles(out PointD[] profile, out PointD[] profileMin, out PointD[] profileMax, out PointD[] profileTarget)
        {
            if (Track.Count == 0)
            {
                throw new ArgumentException("Empty Points");
            }
            profile = new PointD[Track.Count];

            double cum_dist = 0;

            for (int i = 0; i < Track.Count; i++)
            {
                if (i > 0)
                {
                    cum_dist = (double)(cum_dist + GeoUtils.GetDistance(Track[i - 1], Track[i]));
                }
                profile[i].X = cum_dist;
                profile[i].Y = (double)Track[i].Altitude;
            }

            profileMin = new PointD[profile.Length];
            profileMax = new PointD[profile.Length];
            profileTarget = new PointD[profile.Length];
            profile.CopyTo(profileMin, 0);
            profile.CopyTo(profileMax, 0);
            profile.CopyTo(profileTarget, 0);

            for (int i = 0; i < profile.Length; i++)
            {
                profileMin[i].Y -= Conversion.InchesToFeet((double)MinDepth);
                profileMax[i].Y -= Conversion.InchesToFeet((double)MaxDepth);
                profileTarget[i].Y -= Conversion.InchesToFeet((double)TargetDepth);
            }

        }

        /// <summary>
        /// Raises the intercept first with the slope fixed, then steepens the slope from the raised
        /// intercept; both steps keep the last line that still passes ValidateFit.
        /// </summary>
        void OptimizeFit(PointD[] profileMin, PointD[] profileMax, ref PointD[] bestFit, ref double m, ref double c)
        {
            OptimizeIntercept(profileMin, profileMax, ref bestFit, m, ref c);
            OptimizeSlope(profileMin, profileMax, ref bestFit, ref m, c);
        }
        /// <summary>
        /// Lifts the line by 100/600 (about 0.167) per step until it leaves the band, keeping the
        /// last valid line and intercept; returns false when even the first lift fails.
        /// </summary>
        bool OptimizeIntercept(PointD[] profileMin, PointD[] profileMax, ref PointD[] bestFit, double m, ref double c)
        {
            bool optimized = false;
            double valC = c;
            bool isFit = true;
            while (isFit)
            {
                valC += 100.0 / 600.0;
                var newBestFit = CreateLine(bestFit.Select(i => i.X).ToArray(), m, valC);
                isFit = ValidateFit(newBestFit, profileMin, profileMax) == -1;
                if (isFit)
                {
                    bestFit = newBestFit;
                    c = valC;
                    optimized = true;
                }
            }
            return optimized;
        }
        /// <summary>
        /// Moves the slope away from zero by 0.0002 per step, with a zero slope moving negative,
        /// until ValidateFit fails, and keeps the last valid line and slope; from 0.001 the tries
        /// are 0.0012, 0.0014 and so on. The intercept stays fixed, and the X values come from the
        /// incoming line.
        /// </summary>
        bool OptimizeSlope(PointD[] profileMin, PointD[] profileMax, ref PointD[] bestFit, ref double m, double c)
        {
            bool optimized = false;
            double valM = m;
            bool isFit = true;
            while (isFit)
            {
                valM = valM > 0 ? valM + 0.0002 : valM - 0.0002;
                var newBestFit = CreateLine(bestFit.Select(i => i.X).ToArray(), valM, c);
                isFit = ValidateFit(newBestFit, profileMin, profileMax) == -1;
                if (isFit)
                {
                    bestFit = newBestFit;
                    m = valM;
                    optimized = true;
                }
            }
            return optimized;
        }

        /// <summary>
        /// Walks ProposedProfile alongside the track. A profile point whose X equals the next track
        /// point's cumulative distance takes that track coordinate with the proposed altitude. Any
        /// other point, such as a joining intersection, is placed along the heading from the last
        /// proposed coordinate toward the next track point.
        /// </summary>
        public override List<Coordinates> GetProposedTrack()
        {
            _ProposedTrack = new List<Coordinates>();
            int i = 0;
            int j = 0;

            for (; i < ProposedProfile.Count(); i++)
            {
                if (j < Track.Count)
                {
                    if ((ProposedProfile[i].X - TargetDepthProfile[j].X).IsZero())
                    {
                        var wp = Track[j];
                        wp.Altitude.Value = ProposedProfile[i].Y;
                        // Altitude units always come from the first track point.
                        wp.Altitude.Units = Track.First().Altitude.Units;
                        _ProposedTrack.Add(wp);
                        j++;
                    }
                    else if (j < Track.Count - 1)
                    {
                        // The point lies between the last proposed point and the current track
                        // point, at its horizontal offset from the last proposed point.
                        var distance = Math.Abs(ProposedProfile[i].X - ProposedProfile[i - 1].X);
                        var heading = GeoUtils.GetHeading(_ProposedTrack.Last(), Track[j]);
                        // The X gap to the previous profile point is treated as feet and converted
                        // to kilometres; unmatched points after the last-but-one track point are
                        // skipped.
                        var newTargetWpT = GeoUtils.GetDestination(_ProposedTrack.Last(), Conversion.FeetToKM(distance), heading);
                        newTargetWpT.Altitude.Value = ProposedProfile[i].Y;
                        newTargetWpT.Altitude.Units = Track.First().Altitude.Units;
                        _ProposedTrack.Add(newTargetWpT);
                    }
                }

            }
            return _ProposedTrack;
        }
    }
}
