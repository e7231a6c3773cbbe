/*
 * Declares an interface for objects that expose a readable and writable IMap.
 */
namespace CaltaNo
{
    public interface IMappable
    {
        IMap Map { get; set; }
    }
}
