/*
 * Wraps one System.Net.Sockets.Socket at a time behind ISocket, connecting with a two-second limit
 * and offering blocking send and receive. ConnectIP creates the socket, starts BeginConnect and
 * blocks on TimeoutObject until CallBackMethod sets IsConnectionSuccessful and signals, or the
 * wait runs out. Close drops the socket and clears the flag; it runs on timeout, on a failed
 * connect and after any SocketException in Send or Receive, which makes Connected false and lets a
 * new ConnectIP start.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DrataNix;

namespace GradingAssistDemo.Droid
{
    public class SocketWrapper : ISocket, IDisposable
    {
        /// <summary>
        /// The connect state and its wait handle belong to this SocketWrapper's current attempt.
        /// </summary>
        private bool IsConnectionSuccessful = false;

        private Exception socketexception;
        private ManualResetEvent TimeoutObject = new ManualResetEvent(false);

        /// <summary>
        /// The three settings are kept so each ConnectIP after a Close builds a fresh Socket with
        /// the same family, type and protocol.
        /// </summary>
        private readonly AddressFamily _addressFamily;
        private readonly SocketType _socketType;
        private readonly ProtocolType _protocolType;
        private Socket _socket;

        public SocketWrapper(AddressFamily addressFamily, SocketType socketType,
            ProtocolType protocolType)
        {
            _addressFamily = addressFamily;
            _socketType = socketType;
            _protocolType = protocolType;
        }

        public void ConnectIP(string address, int port)
        {
            // A non-null _socket means an earlier socket is still held, so the call is ignored and
            // Close must run before reconnecting.
            if (_socket != null)
            {
                Console.WriteLine("Socket already in progress");
                return;
            }

            // Reset is needed because a Set left from the previous attempt would make the wait
            // below return at once.
            TimeoutObject.Reset();
            // IPAddress.Parse throws FormatException on a malformed address, before any socket
            // exists; CheckIPValid can be used first.
            IPAddress ip = IPAddress.Parse(address);
            _socket = new Socket(_addressFamily, _socketType, _protocolType);

            Console.WriteLine("Establishing Connection to {0}", address);
            // The socket is passed as the async state so CallBackMethod can tell whether the
            // callback belongs to the current attempt.
            _socket.BeginConnect(ip, port, new AsyncCallback(CallBackMethod), _socket);

            // WaitOne returns true only if CallBackMethod signalled within 2000 ms; on timeout
            // Close sets _socket to null, so a later callback fails the state check.
            if (TimeoutObject.WaitOne(2000, false))
            {
                if (IsConnectionSuccessful)
                {
                    Console.WriteLine("ConnectionSuccessful");
                }
                else
                {
                    Close();
                    Console.WriteLine("Connection Unsuccessful");
                }
            }
            else
            {
                Close();
                Console.WriteLine("TimeOut");
            }
        }

        public void Close()
        {
            IsConnectionSuccessful = false;
            if (_socket == null) return;

            _socket.Close();
            _socket.Dispose();
            _socket = null;

            Console.WriteLine("Socket Closed");
        }

        public int Receive(byte[] buffer, int size)
        {
            try
            {
                // Flags 0 is SocketFlags.None; the call blocks until data arrives and returns the
                // byte count, 0 also meaning the peer shut down.
                return _socket.Receive(buffer, size, 0);
            }
            catch (SocketException e)
            {
                // A socket error closes the wrapper and returns 0, so the return value alone does
                // not separate it from a peer shutdown.
                Console.WriteLine("Socket Receive SocketException {0}", e.Message);
                Close();
                return 0;
            }
        }

        public int Send(byte[] buffer, int size)
        {
            try
            {
                return _socket.Send(buffer, size, 0);
            }
            catch (SocketException e)
            {
                Console.WriteLine("Socket Send SocketException {0}", e.Message);
                Close();
                return 0;
            }
        }

        public bool Connected => _socket != null && _socket.Connected;
        public int Available => _socket?.Available ?? 0;
        public bool CheckIPValid(string strIP)
        {
            IPAddress address;
            //Check for Empty string
            if (string.IsNullOrEmpty(strIP)) return false;
            //Check for IP format
            return IPAddress.TryParse(strIP, out address);
        }

        /// <summary>
        /// Runs on a thread-pool thread. A late callback of an earlier socket is ignored; otherwise
        /// the finally always signals the waiting ConnectIP, even when EndConnect throws.
        /// </summary>
        private void CallBackMethod(IAsyncResult asyncresult)
        {
            if (asyncresult.AsyncState != _socket) return;
            try
            {
                Console.WriteLine("Socket Connect Callback");
                IsConnectionSuccessful = false;
                var socket = asyncresult.AsyncState as Socket;

                if (socket != null && socket.Connected)
                {
                    Console.WriteLine("Socket Connected!!!");
                    socket.EndConnect(asyncresult);
                    IsConnectionSuccessful = true;
                }
                else
                {
                    Console.WriteLine("Socket Connect fail");
                    IsConnectionSuccessful = false;
                }
            }
            catch (Exception ex)
            {
                IsConnectionSuccessful = false;
                socketexception = ex;
            }
            finally
            {
                TimeoutObject.Set();
            }
        }

        public void Dispose()
        {
            // Dispose releases only the socket, without the flag reset and nulling that Close
            // performs.
            _socket?.Dispose();
        }
    }
}
