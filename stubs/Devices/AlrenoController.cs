// Stand-in for the grade controller that AlrenoWifiService talks to over Wi-Fi (the default,
// pref_UseAlrenoHw true): "$...#" text lines on TCP port 2000, here on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Devices
{
    /// <summary>
    /// Sends its firmware version on connect and a $DAGNSS fix every interval, computed from the
    /// time along its path. Prints each command the app sends; on "6,url,version" it fetches the
    /// file at url and from then on reports that version.
    /// </summary>
    public sealed class AlrenoController : TcpDevice
    {
        private static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly DevicePath _Path;
        private readonly int _Interval;
        private readonly string _Fix;
        private readonly string _Type;
        private string _Version;

        /// <summary>
        /// A controller on the port moving along the path, sending every interval milliseconds a
        /// fix of the given kind (rtk, floatrtk, gps, ...), with its firmware version and type.
        /// </summary>
        public AlrenoController(int port, DevicePath path, int interval, string fix, string version, string type, TextWriter log)
            : base("alreno", port, log)
        {
            _Path = path;
            _Interval = interval;
            _Fix = fix;
            _Version = version;
            _Type = type;
        }

        /// <summary>
        /// Sends the version, then fixes from a second thread while reading the app's commands.
        /// </summary>
        protected override void Serve(NetworkStream stream)
        {
            SendVersion(stream);
            new Thread(() => SendFixes(stream)) { IsBackground = true }.Start();
            var buffer = new byte[1024];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                string command = Encoding.ASCII.GetString(buffer, 0, read);
                Print("command " + command);
                string[] fields = command.Split(',');
                if (fields[0] == "6" && fields.Length >= 3)
                {
                    Update(stream, fields[1], fields[2]);
                }
            }
        }

        private void Update(NetworkStream stream, string url, string version)
        {
            try
            {
                byte[] file = _Client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                Print("fetched " + file.Length + " bytes from " + url + ", now version " + version);
                _Version = version;
                SendVersion(stream);
            }
            catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is UriFormatException || e is OperationCanceledException)
            {
                Print("update failed: " + e.Message);
            }
        }

        private void SendVersion(NetworkStream stream)
        {
            Send(stream, "$DAVER," + _Version + "," + _Type + ",#\n");
        }

        private void SendFixes(NetworkStream stream)
        {
            try
            {
                while (!Stopped)
                {
                    DateTime now = DateTime.UtcNow;
                    var (latitude, longitude) = _Path.At(now);
                    Send(stream, string.Format(CultureInfo.InvariantCulture, "$DAGNSS,{0},{1:0.00000000},{2:0.00000000},{3:0.000},{4:0.00},{5:0.0},14,0.8,{6},#\n",
                        now.ToString("ddMMyyHHmmssff", CultureInfo.InvariantCulture), latitude, longitude, _Path.Altitude, _Path.Speed * 3600 / 1609.344, _Path.Heading, _Fix));
                    Thread.Sleep(_Interval);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The link ended; Serve reports it.
            }
        }
    }
}
