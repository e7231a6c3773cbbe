/*
 * Integrity codes; GnssPositionInfo maps raw bytes of 4 or more to Undefined.
 */
namespace DaPelsalixWifiCommLib2.Parameters
{
    public enum GnssIntegrity
    {
        NoIntegrityChecking = 0,
        Safe = 1,
        Caution = 2,
        Unsafe = 3,
        Undefined = 4
    }
}
