/*
 * Fits a track to a user-drawn height profile whose X is distance along the track and whose Y is
 * height. IsSolution gives each track point the profile height at its distance.
 * GetImplementExcavationVolume then adds up the volume where the terrain profile lies above the
 * proposed line. IsSolution must run first, because it fills both the proposed track and
 * TerrainProfile.
 */
using System.Collections.Generic;
using System.Linq;
using SelleTia;

namespace VelbeTra
{
    public class ReverseTrackSlopeEngine : BaseSlopeEngine
    {
        public ReverseTrackSlopeEngine(List<Coordinates> track, PointD[] userProfile)
        {
            Track = track;
            ProposedProfile = userProfile;
            _ProposedTrack = new List<Coordinates>();
        }
        public override List<Coordinates> GetProposedTrack()
        {
            return _ProposedTrack;
        }

        public override bool IsSolution()
        {
            // Earlier results are dropped, so repeated calls do not pile up points.
            _ProposedTrack?.Clear();

            if (Track == null || ProposedProfile == null || Track?.Count() < 2 || ProposedProfile?.Count() < 2) return false;

            TerrainProfile = GetTrackProfile(Track);

            var firstTrackPoint = Track.First();
            firstTrackPoint.Altitude = ProposedProfile.First().Y;
            _ProposedTrack.Add(firstTrackPoint);
            var trackDistances = GeoUtils.GetDistances(Track);
            for (int i = 1; i < Track.Count(); i++)
            {
                var distFromStart = trackDistances[i];
                // ptNearest is the last profile point at or before this distance. With profile X
                // at 0, 100 and 200 and a distance of 150, ptNearest is at 100 and ptFarther at
                // 200.
                var sameDistancePoints = ProposedProfile.Where(p => p.X <= distFromStart);

                var ptNearest =
                    sameDistancePoints.Count() == 1 ?
                    sameDistancePoints.First() :
                    sameDistancePoints.Last();

                var ptFarther = ProposedProfile.FirstOrDefault(p => p.X > ptNearest.X);
                // Track points past the last profile X have no farther point and get no proposed
                // point, so the result can hold fewer points than Track; a point on the last
                // profile X takes its height.
                if (ptFarther.X > 0 || ptNearest.X == (double)distFromStart)
                {
                    // The gradient between the two bounding profile points, applied over the
                    // distance past ptNearest, gives the rise added to ptNearest.Y.
                    var elevVariation = GeoUtils.GetHeight(GeoUtils.CalculateGradient(ptNearest.Y, ptFarther.Y, ptFarther.X - ptNearest.X), distFromStart - ptNearest.X);
                    var point = Track[i];
                    point.Altitude = ptNearest.Y + elevVariation;
                    _ProposedTrack.Add(point);
                }
            }
            // This returns true once the inputs pass the checks, even when some track points got
            // no proposed point.
            return true;
        }

        public override double? GetImplementExcavationVolume(Distance implementWidth)
        {
            // The result is null when no terrain profile exists yet, as before IsSolution has run.
            if (TerrainProfile == null || TerrainProfile?.Count() == 0)
            {
                return null;
            }
            double cut = 0.0;

            for (int i = 1; i < TerrainProfile?.Count(); i++)
            {
                // Spans past the last profile X have no proposed line, as IsSolution gives their
                // points none, so there is nothing to dig.
                if (!ProposedProfile.Any(p => p.X >= TerrainProfile[i].X))
                {
                    break;
                }
                // The proposed line for this terrain span runs from the last profile point at or
                // before the span's start to the first profile point at or after its end. It is
                // read at both span ends.
                var ptOut1 = ProposedProfile.Where(p => p.X <= TerrainProfile[i - 1].X).LastOrDefault();
                var ptOut2 = ProposedProfile.Where(p => p.X >= TerrainProfile[i].X).FirstOrDefault();
                var proposedLine = new Segment(ptOut1, ptOut2);
                var inPt1 = proposedLine.FindPointAt(TerrainProfile[i - 1].X);
                var inPt2 = proposedLine.FindPointAt(TerrainProfile[i].X);

                // Only spans where the terrain lies above the proposed line at either end are cut.
                // The corners are ordered terrain start, terrain end, proposed end, proposed
                // start, and Create splits them into triangles where the two lines cross.
                if (TerrainProfile[i - 1].Y > inPt1.Y || TerrainProfile[i].Y > inPt2.Y)
                {
                    var polygons = SmartSlope.Polygon.Create(new[] { TerrainProfile[i - 1], TerrainProfile[i], inPt2, inPt1 });
                    cut += GetPolygonsVolumeBelowTerrain(polygons, new Segment(TerrainProfile[i - 1], TerrainProfile[i]), implementWidth);
                }
            }
            return cut;
        }
    }
}
