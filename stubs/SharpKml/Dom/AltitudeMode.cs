// Stand-in for the SharpKml library, written from its callers in CaltaNo: the KML 2.2
// altitudeMode values.
namespace SharpKml.Dom
{
    /// <summary>
    /// How a geometry's altitudes are read.
    /// </summary>
    public enum AltitudeMode
    {
        /// <summary>
        /// Altitude is ignored and the shape lies on the ground; KML's default.
        /// </summary>
        ClampToGround,

        /// <summary>
        /// Altitude is meters above the ground.
        /// </summary>
        RelativeToGround,

        /// <summary>
        /// Altitude is meters above sea level.
        /// </summary>
        Absolute
    }
}
