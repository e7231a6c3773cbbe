using System;

namespace DrataNix
{
    /// <summary>
    /// One frame of the controller protocol. A sender builds it (InitializeHeader, Append the
    /// payload, UpdateLength, Append the CRC); a receiver feeds it one byte at a time (Append,
    /// then ValidateAndReset) until IsComplete. Multi-byte fields are little-endian:
    /// <code>
    /// offset  size  field
    /// 0       2     start marker: 0xAA 0x55
    /// 2       1     packet type (PacketType)
    /// 3       1     address: the controller's address (a request carries the address it is
    ///               for, a response the address of the controller that sent it; 0 by default)
    /// 4       2     payload length N (u16, at most MaxPayloadSize = 2048)
    /// 6       N     payload
    /// 6+N     4     CRC (u32) over bytes 0 .. 5+N: Crc32.calculate_crc32 seeded 0xFFFFFFFF with
    ///               no final inversion, that is the bitwise NOT of the standard CRC-32 (zlib);
    ///               for the ASCII bytes "123456789" it is 0x340BC6D9
    /// </code>
    /// The receiver skips every byte before a start marker. A frame with a bad marker, an
    /// oversized length or a wrong CRC is dropped and the held bytes are rescanned from its
    /// second byte, so the next good frame still parses.
    /// </summary>
    public class Packet
    {
        /// <summary>
        /// First byte of the start marker.
        /// </summary>
        public const byte StartMarker1 = 0xAA;

        /// <summary>
        /// Second byte of the start marker.
        /// </summary>
        public const byte StartMarker2 = 0x55;

        /// <summary>
        /// Bytes before the payload: marker, type, address and length.
        /// </summary>
        public const int HeaderSize = 6;

        /// <summary>
        /// Size of the CRC trailer.
        /// </summary>
        public const int CrcSize = 4;

        /// <summary>
        /// Largest payload the receiver accepts; a longer length field marks a false start.
        /// </summary>
        public const int MaxPayloadSize = 2048;

        private byte[] _buffer;
        private int _length;

        /// <summary>
        /// Creates an empty packet of the given type.
        /// </summary>
        public Packet(byte type)
        {
            _buffer = new byte[64];
            Reset(type);
        }

        /// <summary>
        /// The packet type; for a received packet it is taken from the header once complete.
        /// </summary>
        public byte Type { get; private set; }

        /// <summary>
        /// The address field of the header; for a received packet it is taken from the header once
        /// complete. Set it before InitializeHeader when building.
        /// </summary>
        public byte SourceAddress { get; set; }

        /// <summary>
        /// True when a whole frame with a good CRC has been received.
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// The payload length written in the header (0 while the header is incomplete).
        /// </summary>
        public int PayloadSize
        {
            get
            {
                if (_length < HeaderSize)
                {
                    return 0;
                }
                return _buffer[4] | (_buffer[5] << 8);
            }
        }

        /// <summary>
        /// Empties the packet and gives it a new type.
        /// </summary>
        public void Reset(byte type)
        {
            Type = type;
            SourceAddress = 0;
            IsComplete = false;
            _length = 0;
        }

        /// <summary>
        /// Starts a frame: writes the marker, type, address and a zero length.
        /// </summary>
        public void InitializeHeader()
        {
            _length = 0;
            IsComplete = false;
            Append(StartMarker1);
            Append(StartMarker2);
            Append(Type);
            Append(SourceAddress);
            Append((byte)0);
            Append((byte)0);
        }

        /// <summary>
        /// Appends one byte.
        /// </summary>
        public void Append(byte value)
        {
            if (_length == _buffer.Length)
            {
                Array.Resize(ref _buffer, _buffer.Length * 2);
            }
            _buffer[_length++] = value;
        }

        /// <summary>
        /// Appends four bytes, little-endian.
        /// </summary>
        public void Append(uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                Append((byte)(value >> (8 * i)));
            }
        }

        /// <summary>
        /// Writes the number of bytes appended after the header into the length field.
        /// </summary>
        public void UpdateLength()
        {
            int size = _length - HeaderSize;
            _buffer[4] = (byte)size;
            _buffer[5] = (byte)(size >> 8);
        }

        /// <summary>
        /// All bytes held so far, from offset 0 of the buffer.
        /// </summary>
        public ArraySegment<byte> GetCompletePortion()
        {
            return new ArraySegment<byte>(_buffer, 0, _length);
        }

        /// <summary>
        /// The payload bytes.
        /// </summary>
        public ArraySegment<byte> GetPayload()
        {
            return new ArraySegment<byte>(_buffer, HeaderSize, Math.Max(0, Math.Min(PayloadSize, _length - HeaderSize)));
        }

        /// <summary>
        /// Checks the bytes received so far, drops whatever cannot start or be a good frame and
        /// sets IsComplete, Type and SourceAddress when a good frame is held.
        /// </summary>
        public void ValidateAndReset()
        {
            while (_length > 0 && !IsComplete)
            {
                int state = Check();
                if (state >= 0)
                {
                    IsComplete = state > 0;
                    break;
                }
                SkipToNextMarker();
            }

            if (IsComplete)
            {
                Type = _buffer[2];
                SourceAddress = _buffer[3];
            }
        }

        /// <summary>
        /// Returns -1 when the held bytes cannot be a good frame, 0 when they may become one and 1
        /// when they are one.
        /// </summary>
        private int Check()
        {
            if (_buffer[0] != StartMarker1)
            {
                return -1;
            }
            if (_length < 2)
            {
                return 0;
            }
            if (_buffer[1] != StartMarker2)
            {
                return -1;
            }
            if (_length < HeaderSize)
            {
                return 0;
            }
            int crcOffset = HeaderSize + PayloadSize;
            if (PayloadSize > MaxPayloadSize)
            {
                return -1;
            }
            if (_length < crcOffset + CrcSize)
            {
                return 0;
            }
            uint crc = Crc32.calculate_crc32(0xFFFFFFFF, ref _buffer, 0, crcOffset);
            uint received = (uint)(_buffer[crcOffset] | (_buffer[crcOffset + 1] << 8) | (_buffer[crcOffset + 2] << 16) | (_buffer[crcOffset + 3] << 24));
            if (crc != received)
            {
                return -1;
            }
            _length = crcOffset + CrcSize;
            return 1;
        }

        private void SkipToNextMarker()
        {
            int next = Array.IndexOf(_buffer, StartMarker1, 1, _length - 1);
            if (next < 0)
            {
                _length = 0;
                return;
            }
            Array.Copy(_buffer, next, _buffer, 0, _length - next);
            _length -= next;
        }
    }
}
