/*
 * Parses SetParameterResult payloads as back-to-back three-byte records: a two-byte parameter id
 * followed by a one-byte result code.
 */
using System;
using System.Collections.Generic;

namespace DrataNix
{
    public class ParameterSetParser
    {
        #region Class Methods

        /// <summary>
        /// Example: a 7-byte payload yields two fragments and stops with stoppedIndex 6, because
        /// the last byte is too short for a record. A payload whose length is a multiple of three
        /// sets stoppedIndex to the full length. No packet-type check is made here.
        /// </summary>
        public static IList<ParameterSetResultFragment> GetParameterResults(Packet packet, ref int stoppedIndex)
        {
            List<ParameterSetResultFragment> results = new List<ParameterSetResultFragment>();
            ArraySegment<Byte> data = packet.GetPayload();
            bool  done = false;
            int   offset = 0;
            while (!done)
            {
                int sizeRemaining = data.Count - offset;
                if (sizeRemaining <= 0)
                {
                    done = true;
                    break;
                }
                if (sizeRemaining < 3)
                {
                    stoppedIndex = offset;
                    break;
                }
                ParameterSetResultFragment fragment = new ParameterSetResultFragment();
                fragment.ParameterId = BitConverter.ToUInt16(data.Array, data.Offset + offset + 0);
                fragment.ResultCode = data.Array[data.Offset + offset + 2];
                results.Add(fragment);
                offset += 3;
            }

            if (done)
            {
                stoppedIndex = data.Count;
            }
            return results;
        }

        #endregion

        private static void ConfirmPacketType(Packet packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");
            if (packet.Type != PacketType.SetParameterResult) throw new ArgumentException("Unexpected packet type found in the validation");
        }
    }

    /// <summary>
    /// Both fields start null and are filled only by the parser.
    /// </summary>
    public class ParameterSetResultFragment
    {
        public ParameterSetResultFragment()
        {
            ParameterId = null;
            ResultCode = null;
        }
        public UInt16? ParameterId { get; set; }
        public Byte? ResultCode { get; set; }
    }
}
