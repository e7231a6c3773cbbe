/*
 * GNSS integrity levels as integers, with 4 marking an undefined value.
 */
namespace GradingAssistDemo.Models
{
    public enum GnssIntegrity : int
    {
        NoIntegrityChecking = 0,
        Safe = 1,
        Caution = 2,
        Unsafe = 3,
        Undefined = 4
    }
}
