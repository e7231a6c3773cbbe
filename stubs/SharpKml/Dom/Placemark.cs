// Stand-in for the SharpKml library, written from its callers in CaltaNo: the Placemark
// element.
namespace SharpKml.Dom
{
    /// <summary>
    /// A feature with one geometry.
    /// </summary>
    public sealed class Placemark : Feature
    {
        /// <summary>
        /// The placemark's geometry, or null when it has none that this library reads.
        /// </summary>
        public Geometry Geometry { get; set; }
    }
}
