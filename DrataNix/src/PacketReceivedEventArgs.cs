/*
 * Handler signature and arguments for packet events, passing the raising connection and the
 * received packet with its timestamp.
 */
using System;

namespace DrataNix
{
    public delegate void PacketReceivedEventHandler(IDeviceConnection device, PacketReceivedEventArgs e);

    public class PacketReceivedEventArgs : EventArgs
    {
        public readonly ReceivedPacket ReceivedPacket;

        public PacketReceivedEventArgs(ReceivedPacket receivedPacket)
        {
            ReceivedPacket = receivedPacket;
        }
    }
}
