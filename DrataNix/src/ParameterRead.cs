/*
 * Parses ReadParameterResult packets. The feature and support-byte getters read from the start of
 * the complete portion rather than from the payload. GetParameterResults splits the payload into
 * records of a two-byte parameter id, a result code, a length byte and that many value bytes.
 * Through stoppedIndex it reports where parsing ended, so a caller can tell a fully consumed
 * payload from a truncated record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrataNix
{
    public class ParameterReadParser
    {
        public const int FeatureOffset = 0;
        public const int FeatureSize = 2;
        public const int SupportOffset = 2;
        public const int SupportSize = 1;

        public static UInt16 GetRequestedFeature(Packet packet)
        {
            ConfirmPacketType(packet);
            ArraySegment<Byte> data = packet.GetCompletePortion();
            return BitConverter.ToUInt16(data.Array, data.Offset + FeatureOffset);
        }

        public static Byte GetSupportResult(Packet packet)
        {
            ConfirmPacketType(packet);
            ArraySegment<Byte> data = packet.GetCompletePortion();
            return data.Array[data.Offset + SupportOffset];
        }

        /// <summary>
        /// Example: the payload 01 00 00 02 AA BB 02 00 gives one fragment (id 1, code 0, value AA
        /// BB). Only 2 bytes then remain, fewer than a 4-byte header, so parsing stops with
        /// stoppedIndex 6. A fully consumed payload sets stoppedIndex to its length. No packet-type
        /// check is made here.
        /// </summary>
        public static IList<ParameterReadResultFragment> GetParameterResults(Packet packet, ref int stoppedIndex)
        {
            List<ParameterReadResultFragment> results = new List<ParameterReadResultFragment>();
            ArraySegment<Byte> data = packet.GetPayload();
            bool  done = false;
            int   offset = 0;
            while (!done)
            {
                int sizeRemaining = data.Count - offset;
                if (sizeRemaining == 0)
                {
                    done = true;
                    break;
                }
                if (sizeRemaining < 4)
                {
                    stoppedIndex = offset;
                    break;
                }
                int valueLength = data.Array[data.Offset + offset + 3];
                // A record whose declared length runs past the payload end is left unparsed and
                // its start offset is reported, rather than read out of range.
                if (sizeRemaining - 4 < valueLength)
                {
                    stoppedIndex = offset;
                    break;
                }
                ParameterReadResultFragment fragment = new ParameterReadResultFragment();
                fragment.ParameterId = BitConverter.ToUInt16(data.Array, data.Offset + offset + 0);
                fragment.ResultCode  = data.Array[data.Offset + offset + 2];
                fragment.ValueLength = data.Array[data.Offset + offset + 3];
                ArraySegment<byte> segment = new ArraySegment<byte>(data.Array, data.Offset + offset + 4, fragment.ValueLength.Value);
                fragment.AddValue(segment);
                results.Add(fragment);
                offset += 4 + fragment.ValueLength.Value;
            }

            if (done)
            {
                stoppedIndex = data.Count;
            }
            return results;
        }

        private static void ConfirmPacketType(Packet packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");
            if (packet.Type != PacketType.ReadParameterResult) throw new ArgumentException("Unexpected packet type found in the validation");
        }
    }

    /// <summary>
    /// One parsed record. Every field stays null until the parser sets it.
    /// </summary>
    public class ParameterReadResultFragment
    {
        public ParameterReadResultFragment()
        {
            ParameterId = null;
            ResultCode  = null;
            ValueLength = null;
            Value = null;
        }
        public UInt16? ParameterId { get; set; }
        public Byte? ResultCode { get; set; }
        public Byte? ValueLength { get; set; }
        public Byte[] Value { get; set; }

        /// <summary>
        /// Copies the bytes, so the fragment does not depend on the packet buffer afterwards. The
        /// count must equal ValueLength, which must be set first; with ValueLength null the
        /// comparison is unequal and the method throws.
        /// </summary>
        public void AddValue(ArraySegment<Byte> array)
        {
            // The cast wraps counts above 255; for example, 256 becomes 0.
            Byte length = (Byte)array.Count;
            if (length != ValueLength) throw new InvalidOperationException("buffer incorrectly sized. Expected the bytes to have matching length");
            // reset the previous data
            Value = new Byte[array.Count];
            Array.Copy(array.Array, array.Offset, Value, 0, array.Count);
        }
    }
}
