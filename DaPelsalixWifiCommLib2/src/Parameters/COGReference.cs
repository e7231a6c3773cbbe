/*
 * Named COG reference codes 0 to 4, with Undefined highest.
 */
namespace DaPelsalixWifiCommLib2.Parameters
{
    public enum COGReference
    {
        True = 0,
        Magnetic = 1,
        Error = 2,
        Null = 3,
        Undefined = 4
    }
}
