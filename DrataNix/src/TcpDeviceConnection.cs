/*
 * Implements a device connection over a socket, with reception driven by a background poller whose
 * poll method is this class's Receiver. Each poll drains the bytes the socket reports available
 * and feeds them one at a time into the current packet. A completed packet from Address is handled
 * locally. Any other packet goes to the first filter that accepts it, and if none does,
 * UnroutedPacketReceived is raised. The partial packet is kept across polls, so one packet may
 * span several reads.
 */
using System;
using System.Collections.Generic;

namespace DrataNix
{
    public class TcpDeviceConnection : IDeviceConnection
    {
        private readonly ISocket            _socket;
        private readonly IBackgroundPoll    _poller;
        private readonly string             _ip;
        private readonly int                _port;
        /// <summary>
        /// Maps each filter to the connection that receives the packets it accepts. Only the first
        /// accepting filter gets a packet.
        /// </summary>
        private Dictionary<IPacketFilter, IDeviceConnection> filters;
        
        public event PacketReceivedEventHandler UnroutedPacketReceived;

        #region Property definitions

        private ReceivedPacket          _currentPacket;

        #endregion
        /// <summary>
        /// The IP is validated only after every field is set, and an invalid IP throws from the
        /// constructor. The socket is not connected until Open is called.
        /// </summary>
        public TcpDeviceConnection(ISocket socket, IBackgroundPoll poller, string ip, int port)
        {
            this._socket = socket;
            this._poller = poller;
            _poller.PollMethod = this.Receiver;
            ControllerInformation = new RenviRio();
            _currentPacket = null;
            filters = new Dictionary<IPacketFilter, IDeviceConnection>();
            _ip = ip;
            _port = port;

            if (!_socket.CheckIPValid(ip))
            {
                throw new ArgumentException("Ip is not valid: " + ip);
            }
        }

        #region Class Methods
        public bool IsOpened
        {
            get
            {
                return _socket.Connected;
            }
        }

        public event PacketReceivedEventHandler PacketReceived;

        public RenviRio ControllerInformation { get; set; }

        public Byte Address { get; set; }

        public bool Send(byte[] data)
        {
             if (_socket == null)
                return false;

            if (!_socket.Connected)
                return false;

             // Succeeds only if the socket reports sending every byte.
             return _socket.Send(data, data.Length) == data.Length;
        }

        public bool Read(byte[] data)
        {
            throw new NotImplementedException();
        }

        public bool Send(Packet data)
        {
             if (_socket == null)
                return false;

            if (!_socket.Connected)
                return false;

             ArraySegment<Byte> pack = data.GetCompletePortion();
             // True only when the socket reports the whole complete portion as sent.
             return _socket.Send(pack.Array, pack.Count) == pack.Count;
        }

        public void StartReceiver()
        {
            _poller.StartPolling();
        }

        /// <summary>
        /// The arguments are ignored. The stored IP and port are used, and the result is the
        /// socket's connected state afterwards.
        /// </summary>
        public bool Open(params object[] args)
        {
            _socket.ConnectIP(_ip, _port);

            return _socket.Connected;
        }

        public void Close()
        {
            _socket.Close();
        }

        public void LockBus()
        {
            // Sends the fixed key bytes from DeviceConstants as raw data. The send result is
            // discarded.
            Send(DeviceConstants.UsbLockKey);
        }

        public void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handles a packet meant for this connection. A device-info response from Address
        /// refreshes ControllerInformation field by field. Every packet, device-info or not, is
        /// then raised as PacketReceived on the calling thread, which inside Receiver is the
        /// poller's task.
        /// </summary>
        public void ReceivePacket(ReceivedPacket packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }
            // A response shorter than 60 payload bytes leaves DeviceName and HardwareRevision
            // null, because the unpacker returns null for them.
            if (packet.Packet.SourceAddress == Address && packet.Packet.Type == PacketType.DeviceInfoResponse)
            {
                ControllerInformation.SlaveAddress = Address;
                ControllerInformation.SerialNumber = DeviceInfoUnpacker.GetSerialNumber(packet.Packet);
                ControllerInformation.SoftwarePartNumber = DeviceInfoUnpacker.GetSoftwarePartNumber(packet.Packet);
                ControllerInformation.SoftwareVersion = DeviceInfoUnpacker.GetSoftwareVersion(packet.Packet);
                ControllerInformation.DeviceName = DeviceInfoUnpacker.GetDeviceName(packet.Packet);
                ControllerInformation.HardwareRevision = DeviceInfoUnpacker.GetHardwareRevision(packet.Packet);
            }
            if (PacketReceived != null)
            {
                PacketReceivedEventArgs e = new PacketReceivedEventArgs(packet);
                PacketReceived(this, e);
            }
        }

        /// <summary>
        /// Returns false without reading when the socket is missing, disconnected or has nothing
        /// available. It also returns false when a read or any packet handling throws, after
        /// dropping the partial packet. Otherwise it returns true; the poller ignores the result.
        /// </summary>
        internal bool Receiver()
        {
            if (_socket == null)
                return false;

            if (!_socket.Connected)
                return false;

            if (_socket.Available == 0)
                return false;

            TcpReceiveData rxData = new TcpReceiveData();

            try
            {
                // Reads one byte per call until nothing is available or the 4000-byte buffer is
                // full. Any remaining bytes wait for the next poll.
                while (_socket.Available > 0 && rxData.bufCounter < rxData.rxBuffer.Length)
                {
                    rxData.bytesRead = _socket.Receive(rxData.buffer, 1);

                    if (rxData.bytesRead == 1)
                    {
                        rxData.rxBuffer[rxData.bufCounter] = rxData.buffer[0];
                        rxData.bufCounter++;
                    }
                    else
                    {
                        throw new InvalidOperationException(("read unexpected nuber of bytes: " + rxData.bytesRead));
                    }
                }

                // Trims the buffer to the bytes actually read, so the loop below sees no unused
                // trailing zeros.
                rxData.FitBufferToData();

                foreach (byte b in rxData.rxBuffer)
                {
                        if (_currentPacket == null)
                        {
                            _currentPacket = new ReceivedPacket();
                        }

                        _currentPacket.Packet.Append(b);
                        _currentPacket.Packet.ValidateAndReset();

                        if (_currentPacket.Packet.IsComplete)
                        {
                            _currentPacket.ReceiveComplete();
                            if (_currentPacket.Packet.SourceAddress != Address)
                            {
                                bool packetRouted = false;
                                foreach (KeyValuePair<IPacketFilter, IDeviceConnection> pair in filters)
                                {
                                    IPacketFilter filter = pair.Key;
                                    if (filter.Apply(_currentPacket.Packet))
                                    {
                                        pair.Value.ReceivePacket(_currentPacket);
                                        packetRouted = true;
                                        break;
                                    }
                                }
                                if (!packetRouted)
                                {
                                    ProcessUnroutedPacket(_currentPacket);
                                }
                            }
                            else
                            {
                                ReceivePacket(_currentPacket);
                            }
                            // Cleared so the next byte starts a fresh ReceivedPacket.
                            _currentPacket = null;
                        }
                }

            }
            catch (Exception)
            {
                // Any exception, including one thrown from a handler, drops the partial packet.
                // Bytes already taken from the socket are not kept.
                _currentPacket = null;
                return false;
            }

            return true;
        }

        private void ProcessUnroutedPacket(ReceivedPacket recievedPacket)
        {
            if (UnroutedPacketReceived != null)
            {
                UnroutedPacketReceived(this, new PacketReceivedEventArgs(recievedPacket));
            }
        }

        #endregion
    }
}
