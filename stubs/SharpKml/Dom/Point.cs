// Stand-in for the SharpKml library, written from its callers in CaltaNo: the Point
// element.
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>
    /// A single position.
    /// </summary>
    public sealed class Point : Geometry
    {
        /// <summary>
        /// The position, or null when the element has no coordinates.
        /// </summary>
        public Vector Coordinate { get; set; }

        /// <summary>
        /// The altitude mode, or null to leave it out (Google Earth then clamps to ground).
        /// </summary>
        public AltitudeMode? AltitudeMode { get; set; }
    }
}
