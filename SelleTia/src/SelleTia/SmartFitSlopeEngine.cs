/*
 * Builds a proposed track that follows the terrain but is limited by MinGradient between
 * consecutive points, working from a starting end. The first processed point is lowered by
 * TargetDepth, which starts at 0. Each later point keeps its own altitude unless that altitude
 * lies above the line falling at |MinGradient| percent from the previous proposed point, in which
 * case it is set on that line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    public class SmartFitSlopeEngine : BaseSlopeEngine
    {
        public SmartFitSlopeEngine(List<Coordinates> track) : this()
        {
            Track = track;
        }

        private SmartFitSlopeEngine()
        {
            _ProposedTrack = new List<Coordinates>();
            TargetDepth = 0;
        }

        public override bool IsSolution()
        {
            TerrainProfile = GetTrackProfile(Track);
            List<Coordinates> newTrack = new List<Coordinates>();
            // With a positive MinGradient the track is processed from its end, so after reversing
            // back each point lies at least MinGradient percent of the leg above its predecessor;
            // Track is reversed in place and restored at the end.
            if (MinGradient > 0)
            {
                Track.Reverse();
            }

            for (int i = 0; i < Track.Count(); i++)
            {
                // FIRST WP IS SET TO TARGET DEPTH
                Coordinates current = Track[i];
                if (i == 0)
                {
                    current.Altitude = current.Altitude - TargetDepth;
                }
                else
                {
                    var distance = GeoUtils.GetDistance(Track[i - 1], current);
                    // With a previous proposed altitude of 100, a leg of 50 and MinGradient 0.5,
                    // the line gives 99.75: terrain at 99.9 is lowered to 99.75, and terrain at 99
                    // is kept.
                    var gradientLineAlti = newTrack[i - 1].Altitude + distance * -Math.Abs(MinGradient) / 100;

                    if (current.Altitude > gradientLineAlti)
                    {
                        current.Altitude = gradientLineAlti;
                    }
                }
                newTrack.Add(current);
            }

            if (MinGradient > 0)
            {
                newTrack.Reverse();
                Track.Reverse();
            }

            _ProposedTrack = newTrack;

            ProposedProfile = GetTrackProfile(_ProposedTrack);
            return true;
        }

    public override List<Coordinates> GetProposedTrack()
        {
            return _ProposedTrack;
        }
    }
}
