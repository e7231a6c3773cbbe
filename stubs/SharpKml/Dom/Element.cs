// Stand-in for the SharpKml library, written from its callers in CaltaNo: the base of
// every KML element.
namespace SharpKml.Dom
{
    /// <summary>
    /// The base of every KML element that Parser reads and Serializer writes. Only this library
    /// derives from it, so Parser and Serializer know every kind.
    /// </summary>
    public abstract class Element
    {
        /// <summary>
        /// Keeps the set of element kinds to those defined here.
        /// </summary>
        internal Element()
        {
        }
    }
}
