/*
 * Builds a proposed track that starts at the first track point's altitude and changes by
 * MinGradient percent of each leg's distance, ignoring the terrain; IsSolution always returns true
 * and must run before GetProposedTrack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    public class SimpleSlopeEngine : BaseSlopeEngine
    {
        public SimpleSlopeEngine(List<Coordinates> track)
        {
            Track = track;
        }
        public override bool IsSolution()
        {
            _ProposedTrack = new List<Coordinates>();

            TerrainProfile = GetTrackProfile(Track);

            var dist = (Distance)0;

            for (int i = 0; i < Track.Count(); i++)
            {
                var point = Track[i];
                if (i > 0)
                {
                    dist = GeoUtils.GetDistance(Track[i - 1], point);
                    // A leg of 100 with MinGradient 0.5 adds 0.5 to the previous proposed
                    // altitude.
                    point.Altitude = _ProposedTrack.Last().Altitude + dist * MinGradient / 100;
                }
                _ProposedTrack.Add(point);
            }

            ProposedProfile = GetTrackProfile(_ProposedTrack);

            return true;
        }

        public override List<Coordinates> GetProposedTrack()
        {
            return _ProposedTrack;
        }
    }
}
