// Stand-in for the Android platform: the streams of a Bluetooth socket as .NET for Android wraps
// them (InputStreamInvoker and OutputStreamInvoker), which report a Java IOException as a
// System.IO.IOException holding it.
using System;
using System.IO;

namespace Android.Bluetooth
{
    /// <summary>
    /// A stream over a socket's network stream whose failures (a closed or broken connection)
    /// throw System.IO.IOException around a Java.IO.IOException, as does a read at the end of the
    /// stream (the device closed the link). A failed read also calls linkEnded; disposing the
    /// stream calls closeSocket.
    /// </summary>
    internal sealed class SocketStream : Stream
    {
        private readonly Stream _Inner;
        private readonly Action _LinkEnded;
        private readonly Action _CloseSocket;

        public SocketStream(Stream inner, Action linkEnded, Action closeSocket)
        {
            _Inner = inner;
            _LinkEnded = linkEnded;
            _CloseSocket = closeSocket;
        }

        public override bool CanRead => _Inner.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => _Inner.CanWrite;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read;
            try
            {
                read = _Inner.Read(buffer, offset, count);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                _LinkEnded();
                throw Wrapped(ex.Message);
            }
            if (read == 0 && count > 0)
            {
                _LinkEnded();
                throw Wrapped("bt socket closed, read return: -1");
            }
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                _Inner.Write(buffer, offset, count);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                throw Wrapped(ex.Message);
            }
        }

        public override void Flush()
        {
            try
            {
                _Inner.Flush();
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                throw Wrapped(ex.Message);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        private static IOException Wrapped(string message)
        {
            return new IOException(message, new Java.IO.IOException(message));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Inner.Dispose();
                _CloseSocket();
            }
            base.Dispose(disposing);
        }
    }
}
