/*
 * Predicate that decides whether a packet goes to the connection registered with this filter.
 */
namespace DrataNix
{
    public interface IPacketFilter
    {
        bool Apply(Packet packet);
    }
}
