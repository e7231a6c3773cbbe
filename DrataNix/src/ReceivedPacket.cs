/*
 * Wraps a packet together with the local time its reception finished. Received stays null until
 * ReceiveComplete is called. ResetPacket clears the timestamp and resets the packet while keeping
 * its type.
 */
using System;

namespace DrataNix
{
    public class ReceivedPacket
    {
        private DateTime? receivedTimeStamp;

        public ReceivedPacket()
        {
            // The parameterless form starts a packet of type 0, which the receive loop then fills
            // byte by byte.
            Packet = new Packet(0x00);
        }

        public ReceivedPacket(Packet packet)
        {
            Packet = packet;
        }

        public Packet Packet { get; protected set; }

        public DateTime? Received
        {
            get { return receivedTimeStamp; }
        }

        public void ReceiveComplete()
        {
            this.receivedTimeStamp = DateTime.Now;
        }

        public void ResetPacket()
        {
            receivedTimeStamp = null;
            Packet.Reset(Packet.Type);
        }
    }
}
