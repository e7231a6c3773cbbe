/*
 * Pack = 1 with explicit offsets places each field exactly at its FieldOffset with no padding,
 * spanning bytes 0 through 41. GnssPositionInfo scales these raw integers, and AppConfiguration
 * repeats the same offsets.
 */
using System.Runtime.InteropServices;

namespace DaPelsalixWifiCommLib2.Parameters
{
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class GnssPositionData
    {
        [FieldOffset(0)] public ushort PositionDate;
        [FieldOffset(2)] public uint   PositionTime;
        [FieldOffset(6)] public long   Latitude;
        [FieldOffset(14)] public long  Longitude;
        [FieldOffset(22)] public long  Altitude;
        [FieldOffset(30)] public byte  TypeOfSystem;
        [FieldOffset(31)] public byte  Method;
        [FieldOffset(32)] public byte  Integrity;
        [FieldOffset(33)] public byte  NumberOfSVs;
        [FieldOffset(34)] public ushort Hdop;
        [FieldOffset(36)] public ushort Pdop;
        [FieldOffset(38)] public int GeoidalSeparation;
    }
}
