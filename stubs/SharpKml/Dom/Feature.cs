// Stand-in for the SharpKml library, written from its callers in CaltaNo: the base of
// Placemark and of the containers.
namespace SharpKml.Dom
{
    /// <summary>
    /// A KML feature: something with a name and description shown in Google Earth's list.
    /// </summary>
    public abstract class Feature : Element
    {
        internal Feature()
        {
        }

        /// <summary>
        /// The name element, or null when there is none.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description element, or null when there is none.
        /// </summary>
        public Description Description { get; set; }
    }
}
