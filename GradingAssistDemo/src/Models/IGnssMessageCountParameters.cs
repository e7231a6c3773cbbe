/*
 * Read-only count of GNSS messages as an unsigned 32-bit value.
 */
namespace GradingAssistDemo.Models
{
    public interface IGnssMessageCountParameters
    {
        uint GnssMessageCount { get; }
    }
}
