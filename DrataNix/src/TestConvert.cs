using System;

namespace DrataNix
{
    public class TestConvert
    {
        /// <summary>
        /// Bytes are little-endian lo, mid, hi, then flags for decimal(int[]). Example: {0x01,
        /// 0x02} gives 513.
        /// </summary>
        public static decimal ToDecimal( byte[] bytes )
        {
            // calculate the number of decimal
            int dec = bytes.Length;

            // Allocate a buffer to hold the bits.
            Byte[] bytesbit = new byte[0];
            // Lengths round up to 4, 8 or 16. More than 16 bytes leaves an empty buffer, and the
            // copy throws.
            if(dec <= 4)
            {
                bytesbit = new byte[4];
            }
            else if(dec > 4 && dec <= 8)
            {
                bytesbit = new byte[8];
            }
            else if (dec > 8 && dec <= 16)
            {
                bytesbit = new byte[16];
            }

            // Copy the bytes to the target location.
            for (int byteIndex = 0; byteIndex <= dec - 1; byteIndex++)
            {
                bytesbit[byteIndex] = bytes[byteIndex];
            }

            // Store the bytes as binary bits in the bits array.
            int[] bits = new int[4];
            for (int binaryIndex = 0; binaryIndex <= bytesbit.Length / 4 - 1; binaryIndex++)
            {
                bits[binaryIndex] =
                    (bytesbit[(binaryIndex*4)]) |
                    (bytesbit[(binaryIndex*4) + 1] << 8) |
                    (bytesbit[(binaryIndex*4) + 2] << 16) |
                    (bytesbit[(binaryIndex*4) + 3] << 24);
            }
            // Bytes 13-16 are the sign and scale word. An invalid word makes the decimal
            // constructor throw ArgumentException.
            return new decimal(bits);
        }
    }
}
