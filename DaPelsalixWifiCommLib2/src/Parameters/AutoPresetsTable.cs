/*
 * Packed four-byte record of two ushorts at offsets 0 and 2.
 */
using System.Runtime.InteropServices;

namespace DaPelsalixWifiCommLib2.Parameters
{
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class AutoPresetsTable
    {
        [FieldOffset(0)] public ushort Preset0Min;
        [FieldOffset(2)] public ushort Preset0Max;
    }
}
