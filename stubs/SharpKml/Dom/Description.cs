// Stand-in for the SharpKml library, written from its callers in CaltaNo: the
// description element.
namespace SharpKml.Dom
{
    /// <summary>
    /// A feature's description; the text may be plain or HTML.
    /// </summary>
    public sealed class Description : Element
    {
        /// <summary>
        /// The description text as it appears once the XML is read, markup escapes undone.
        /// </summary>
        public string Text { get; set; }
    }
}
