// Stand-in for the SharpKml library, written from its callers in CaltaNo: the Document
// element.
namespace SharpKml.Dom
{
    /// <summary>
    /// A Document container, usually the root feature of a file.
    /// </summary>
    public sealed class Document : Container
    {
    }
}
