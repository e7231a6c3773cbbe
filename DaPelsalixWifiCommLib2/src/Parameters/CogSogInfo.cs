/*
 * Packed five-byte record of a byte followed by ushorts at odd offsets 1 and 3.
 */
using System.Runtime.InteropServices;

namespace DaPelsalixWifiCommLib2.Parameters
{
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class CogSogInfo
    {
        [FieldOffset(0)] public byte   CogReference;
        [FieldOffset(1)] public ushort COG;
        [FieldOffset(3)] public ushort SOG;
    }
}
