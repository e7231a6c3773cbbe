// Stand-in for the SharpKml library, written from its callers in CaltaNo: the Folder
// element.
namespace SharpKml.Dom
{
    /// <summary>
    /// A Folder container that groups features.
    /// </summary>
    public sealed class Folder : Container
    {
    }
}
