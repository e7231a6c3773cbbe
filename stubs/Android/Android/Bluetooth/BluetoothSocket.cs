// Stand-in for the Android platform: Android.Bluetooth.BluetoothSocket of Mono.Android.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Bluetooth
{
    /// <summary>
    /// An RFCOMM link to a remote device, carried by a TCP connection to 127.0.0.1 on the
    /// device's port. When the device ends the link, BluetoothDevice.ActionAclDisconnected is
    /// broadcast on the main thread with the device in ExtraDevice, as Android does.
    /// </summary>
    public sealed class BluetoothSocket : Java.Lang.Object
    {
        private readonly BluetoothDevice _Device;
        private readonly int _Port;
        private readonly object _Lock = new object();
        private TcpClient _Client;
        private bool _Closed;
        private bool _LinkEnded;

        internal BluetoothSocket(BluetoothDevice device, int port)
        {
            _Device = device;
            _Port = port;
        }

        /// <summary>
        /// True from a successful connect until Close; a drop by the remote side shows only when
        /// a read or write fails, as on Android.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (_Lock)
                {
                    return !_Closed && _Client != null && _Client.Connected;
                }
            }
        }

        /// <summary>
        /// A stream of the bytes the device sends, or null before a connect. Each call returns a
        /// new stream; disposing it closes the socket, as on Android. Failures throw
        /// System.IO.IOException, as the streams of .NET for Android do.
        /// </summary>
        public Stream InputStream => GetStream();

        /// <summary>
        /// A stream of the bytes sent to the device, or null before a connect. Each call returns
        /// a new stream; disposing it closes the socket, as on Android. Failures throw
        /// System.IO.IOException.
        /// </summary>
        public Stream OutputStream => GetStream();

        /// <summary>
        /// Connects to the device's port on 127.0.0.1; throws Java.IO.IOException when nothing
        /// listens there or the socket was closed.
        /// </summary>
        public async Task ConnectAsync()
        {
            lock (_Lock)
            {
                if (_Closed)
                {
                    throw new Java.IO.IOException("socket closed");
                }
            }
            TcpClient client = new TcpClient();
            try
            {
                await client.ConnectAsync(IPAddress.Loopback, _Port).ConfigureAwait(false);
            }
            catch (System.Exception ex) when (ex is SocketException || ex is System.ArgumentOutOfRangeException)
            {
                client.Dispose();
                throw new Java.IO.IOException("read failed, socket might closed or timeout (127.0.0.1:" + _Port + ": " + ex.Message + ")");
            }
            lock (_Lock)
            {
                if (_Closed)
                {
                    client.Dispose();
                    throw new Java.IO.IOException("socket closed");
                }
                _Client = client;
            }
        }

        /// <summary>
        /// Connects and waits for the connection; throws Java.IO.IOException as ConnectAsync
        /// does.
        /// </summary>
        public void Connect()
        {
            ConnectAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Closes the connection; reads and writes still in progress fail.
        /// </summary>
        public void Close()
        {
            lock (_Lock)
            {
                _Closed = true;
                _Client?.Dispose();
                _Client = null;
            }
        }

        private Stream GetStream()
        {
            lock (_Lock)
            {
                if (_Closed || _Client == null)
                {
                    return null;
                }
                return new SocketStream(new NetworkStream(_Client.Client, false), OnLinkEnded, Close);
            }
        }

        /// <summary>
        /// Called by a stream whose read found the link ended; broadcasts the disconnect once,
        /// unless this side closed the socket.
        /// </summary>
        private void OnLinkEnded()
        {
            lock (_Lock)
            {
                if (_Closed || _LinkEnded)
                {
                    return;
                }
                _LinkEnded = true;
            }
            Intent intent = new Intent(BluetoothDevice.ActionAclDisconnected);
            intent.PutExtra(BluetoothDevice.ExtraDevice, _Device);
            Android.OS.Looper.MainLooper.Post(() => Context.DeliverBroadcast(intent), 0);
        }
    }
}
