namespace DrataNix
{
    /// <summary>
    /// CRC-32 with the standard table (reflected polynomial 0xEDB88320), as a running update
    /// without final inversion, so it can be chained over several buffers.
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] _table = CreateTable();

        /// <summary>
        /// Updates crc (start with 0xFFFFFFFF) with count bytes of buf from offset.
        /// </summary>
        public static uint calculate_crc32(uint crc, ref byte[] buf, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = _table[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
