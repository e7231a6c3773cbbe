/*
 * Holds a track's points and, while AutoSave is true, serializes the whole track through the given
 * serializer each time a point is added or inserted; removals and replacements do not trigger a
 * save.
 */
using System;

namespace SelleTia
{
    public class Track
    {
        private ElementCollection<TrackPoint> _TrackPoints;

        public string FilePath { get; private set; }

        public bool AutoSave { get; set; }

        public ElementCollection<TrackPoint> Points
        {
            get
            {
                return _TrackPoints;
            }
            private set
            {
                _TrackPoints = value;
            }
        }

        private ITrackSerializer Serializer { get; set; }

        public Track(ITrackSerializer serializer, bool autoSave = true)
        {
            Serializer = serializer;
            _TrackPoints = new ElementCollection<TrackPoint>();
            _TrackPoints.ElementAdded += _TrackPoints_ElementAdded;
            AutoSave = autoSave;
        }

        private void _TrackPoints_ElementAdded(object sender, EventArgs e)
        {
            if (AutoSave)
                Serializer.Serialize(this);
        }
    }
}
