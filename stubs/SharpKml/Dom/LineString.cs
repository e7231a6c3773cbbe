// Stand-in for the SharpKml library, written from its callers in CaltaNo: the
// LineString element.
namespace SharpKml.Dom
{
    /// <summary>
    /// A line through the coordinates in order.
    /// </summary>
    public sealed class LineString : Geometry
    {
        /// <summary>
        /// The line's positions, or null when the element has no coordinates.
        /// </summary>
        public CoordinateCollection Coordinates { get; set; }

        /// <summary>
        /// The altitude mode, or null to leave it out (Google Earth then clamps to ground).
        /// </summary>
        public AltitudeMode? AltitudeMode { get; set; }
    }
}
