// Stand-in support: the TCP port on 127.0.0.1 that the stand-in GNSS receiver and grade
// controllers listen on, in place of a Bluetooth serial link or the controller's Wi-Fi socket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Devices
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each connection on its own thread until either side
    /// closes it. Prints one line for each connection, end and message.
    /// </summary>
    public abstract class TcpDevice : IDisposable
    {
        private readonly TcpListener _Listener;
        private readonly List<TcpClient> _Clients = new List<TcpClient>();
        private readonly string _Name;
        private readonly TextWriter _Log;
        private volatile bool _Stopped;

        /// <summary>
        /// A device named in its printed lines, on the given port (0 for any free port).
        /// </summary>
        protected TcpDevice(string name, int port, TextWriter log)
        {
            _Name = name;
            _Log = TextWriter.Synchronized(log);
            _Listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The port listened on.
        /// </summary>
        public int Port => ((IPEndPoint)_Listener.LocalEndpoint).Port;

        /// <summary>
        /// True once the device is stopped.
        /// </summary>
        protected bool Stopped => _Stopped;

        /// <summary>
        /// Starts listening and accepting connections.
        /// </summary>
        public void Start()
        {
            _Listener.Start();
            Print("listening on 127.0.0.1:" + Port);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes every connection, as a device that is switched off.
        /// </summary>
        public void Dispose()
        {
            _Stopped = true;
            _Listener.Stop();
            lock (_Clients)
            {
                _Clients.ForEach(c => c.Dispose());
            }
        }

        /// <summary>
        /// Serves one connection; returns or throws when it ends.
        /// </summary>
        protected abstract void Serve(NetworkStream stream);

        /// <summary>
        /// Prints one line, headed by the device's name.
        /// </summary>
        protected void Print(string line)
        {
            _Log.WriteLine(_Name + ": " + line);
        }

        /// <summary>
        /// Writes text to the connection; one writer at a time.
        /// </summary>
        protected static void Send(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            lock (stream)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private void Accept()
        {
            while (!_Stopped)
            {
                TcpClient client;
                try
                {
                    client = _Listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                lock (_Clients)
                {
                    _Clients.Add(client);
                }
                new Thread(() => Run(client)) { IsBackground = true }.Start();
            }
        }

        private void Run(TcpClient client)
        {
            Print("connected from " + client.Client.RemoteEndPoint);
            try
            {
                Serve(client.GetStream());
                Print("connection closed by the app");
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                Print("connection ended: " + e.Message);
            }
            finally
            {
                client.Dispose();
                lock (_Clients)
                {
                    _Clients.Remove(client);
                }
            }
        }
    }
}
