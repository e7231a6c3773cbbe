/*
 * Abstract base for engines that compare a terrain profile with a proposed profile along a track,
 * each an array of points whose X is distance along the track and Y is altitude. GetTrackProfile
 * builds such an array from coordinates, GetImplementExcavationVolume sums the cut where terrain
 * lies above the proposed line, and ExtractSegments groups runs of equal gradient. Subclasses set
 * the profiles and supply IsSolution and GetProposedTrack. Both profiles are read by matching
 * index, so they must be the same length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelbeTra.SmartSlope;

namespace SelleTia
{
    public abstract class BaseSlopeEngine
    {
        protected List<Coordinates> _ProposedTrack;
        public double MinGradient { get; set; }
        public Distance TargetDepth { get; set; }
        public List<Coordinates> Track { get; set; }
        public PointD[] TerrainProfile { get; protected set; }
        public PointD[] ProposedProfile { get; protected set; }
        /// <summary>
        /// Throws from First when Track is empty, and equal end altitudes count as not downhill.
        /// </summary>
        public bool IsDownHill
        {
            get
            {
                return Track.First().Altitude > Track.Last().Altitude;
            }
        }

        public BaseSlopeEngine()
        {
            _ProposedTrack = new List<Coordinates>();
        }

        public virtual double? GetImplementExcavationVolume(Distance implementWidth)
        {
            if (TerrainProfile == null || TerrainProfile.Count() == 0)
                return null;

            double cut = 0;
            // Each interval joins point i-1 to point i, so a one-point profile returns 0 rather
            // than null.
            for (int i = 1; i < TerrainProfile.Count(); i++)
            {
                // An interval counts when terrain is above the proposed line at either end, which
                // includes intervals where the two lines cross.
                if (TerrainProfile[i - 1].Y > ProposedProfile[i - 1].Y || TerrainProfile[i].Y > ProposedProfile[i].Y)
                {
                    var polygons = Polygon.Create(new[] {
                        TerrainProfile[i - 1], TerrainProfile[i],
                        ProposedProfile[i], ProposedProfile[i - 1]
                    });

                    cut += GetPolygonsVolumeBelowTerrain(polygons, new Segment(TerrainProfile[i - 1], TerrainProfile[i]), implementWidth);
                }
            }

            return cut;
        }

        protected static double GetPolygonsVolumeBelowTerrain(Polygon[] polygons, Segment terrainSegment, Distance implementWidth)
        {
            double vol = 0;
            foreach (Polygon polygon in polygons)
            {
                double areaCurrent = 0;
                // Triangles add their area times the implement width only when GetPosition's
                // result has the Below flag, quadrilaterals always add, and any other polygon type
                // adds nothing.
                if (polygon.Type == PolygonType.Triangle)
                {
                    PolygonSegmentPosition position = polygon.GetPosition(terrainSegment);
                    if (position.HasFlag(PolygonSegmentPosition.Below))
                        areaCurrent = (double)(polygon.Area * implementWidth);
                }
                else if (polygon.Type == PolygonType.Quadliteral)
                {
                    areaCurrent = (double)(polygon.Area * implementWidth);
                }
                vol += areaCurrent;
            }
            return vol;
        }

        protected static PointD[] GetTrackProfile(List<Coordinates> track)
        {
            PointD[] profile = new PointD[track.Count];
            Distance dTotalDistance = 0.0;
            for (int i = 0; i < track.Count; i++)
            {
                if (i > 0)
                {
                    dTotalDistance += GeoUtils.GetDistance(track[i - 1], track[i]);
                }

                // X accumulates geodesic leg lengths, so points 100 and then 50 apart give X
                // values 0, 100 and 150.
                profile[i].X = (double)dTotalDistance;
                profile[i].Y = (double)track[i].Altitude;
            }
            return profile;
        }

        public static List<Segment> ExtractSegments(PointD[] profile)
        {
            List<Segment> segs = new List<Segment>();
            // Profiles with fewer than 2 points give no segments.
            for (int i = 1; i < profile.Count(); i++)
            {
                bool isNewSegment = true;
                if (segs.Count > 0)
                {
                    var seg = segs.Last();
                    double g = PointD.GetGradient(profile[i - 1], profile[i]);
                    // A gradient within 1e-6 of the last segment's gradient extends that segment;
                    // for example, points (0,0), (1,1), (2,2), (3,2) give one three-point segment
                    // and one two-point segment.
                    if (Math.Abs(seg.Gradient - g) < 0.000001)
                    {
                        seg.Points.Add(profile[i]);
                        isNewSegment = false;
                    }
                }
                if (isNewSegment)
                {
                    Segment seg = Segment.CreateSegment(profile[i - 1], profile[i]);
                    segs.Add(seg);
                }
            }

            return segs;
        }

        public abstract bool IsSolution();

        public abstract List<Coordinates> GetProposedTrack();
    }
}
