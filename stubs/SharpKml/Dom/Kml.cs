// Stand-in for the SharpKml library, written from its callers in CaltaNo: the kml root
// element.
namespace SharpKml.Dom
{
    /// <summary>
    /// The root kml element, holding at most one feature.
    /// </summary>
    public sealed class Kml : Element
    {
        /// <summary>
        /// The root feature, usually a Document; null when the file has none.
        /// </summary>
        public Feature Feature { get; set; }
    }
}
