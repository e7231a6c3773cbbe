/*
 * Holds the controller details copied from a device-info response. Fields are nullable because a
 * shorter response leaves the hardware revision and device name absent.
 */
using System;
using System.Linq;
using System.Text;

namespace DrataNix
{
    public class RenviRio
    {
        public uint? HardwarePartNumber { get; set; }
        public uint? SoftwarePartNumber { get; set; }
        public uint? SoftwareVersion { get; set; }
        public string SerialNumber { get; set; }
        public byte SlaveAddress { get; set; }
        public byte[] DeviceName { get; set; }
        public uint? HardwareRevision { get; set; }

        public bool IsHardwareRevisionAvailable()
        {
            return HardwareRevision.HasValue;
        }

        public bool IsDeviceNameSet()
        {
            if (IsDeviceNameAvailable())
            {
                // A name made entirely of 0xFF bytes counts as not set, so "available" and "set"
                // are separate checks.
                return !DeviceName.All(b => b == 255);
            }
            return false;
        }

        public bool IsDeviceNameAvailable()
        {
            return DeviceName != null;
        }

        /// <summary>
        /// Bytes up to 0x7F become the matching characters and higher bytes become a space, so a
        /// 16-byte name gives a 16-character string, zero bytes included. A null name gives an
        /// empty string.
        /// </summary>
        public string GetDeviceNameForDisplay()
        {
            StringBuilder sb = new StringBuilder();
            if (DeviceName != null)
            {
                foreach (Byte b in DeviceName)
                {
                    if (b <= 0x7F)
                    {
                        sb.Append((char)b);
                    }
                    else
                    {
                        sb.Append(' ');
                    }
                }
            }
            return sb.ToString();
        }
    }
}
