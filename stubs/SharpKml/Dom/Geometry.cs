// Stand-in for the SharpKml library, written from its callers in CaltaNo: the base of
// the geometries.
namespace SharpKml.Dom
{
    /// <summary>
    /// A placemark's shape.
    /// </summary>
    public abstract class Geometry : Element
    {
        internal Geometry()
        {
        }
    }
}
