/*
 * Contract for a device link: open and close it, send raw bytes or packets, and start a receiver
 * that raises PacketReceived. Filters route packets to other connections. Address is the source
 * address this connection treats as its own device.
 */
using System;

namespace DrataNix
{
	public interface IDeviceConnection
    {
        #region Events

        event PacketReceivedEventHandler PacketReceived;

        #endregion

        #region Properties
        bool IsOpened { get;  }
        RenviRio ControllerInformation { get; set; }

        Byte Address { get; set; }

        #endregion

        #region Methods

        bool Send(byte[] data);
        bool Read(byte[] data);
        bool Send(Packet data);
        
        void StartReceiver();


        bool Open(params object[] args);
        void Close();

        void LockBus();
        void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver);

        void ReceivePacket(ReceivedPacket packet);
        #endregion
    }
}
