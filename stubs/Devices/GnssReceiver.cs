// Stand-in for the Bluetooth GNSS receiver that BluetoothService reads: a serial port sending NMEA
// 0183 text, reached here as a TCP port on 127.0.0.1 (the host maps the bonded device to it).
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Devices
{
    /// <summary>
    /// Sends a GGA and an RMC sentence, with checksums, every interval for a fix computed from the
    /// time along its path. The app never writes to a receiver; anything it sends is printed.
    /// </summary>
    public sealed class GnssReceiver : TcpDevice
    {
        private readonly DevicePath _Path;
        private readonly int _Interval;
        private readonly int _Quality;
        private readonly int _Satellites;
        private readonly double _Hdop;

        /// <summary>
        /// A receiver on the port moving along the path, sending every interval milliseconds with
        /// the given GGA fix quality (4 is RTK fixed), satellites and HDOP.
        /// </summary>
        public GnssReceiver(int port, DevicePath path, int interval, int quality, int satellites, double hdop, System.IO.TextWriter log)
            : base("gnss", port, log)
        {
            _Path = path;
            _Interval = interval;
            _Quality = quality;
            _Satellites = satellites;
            _Hdop = hdop;
        }

        /// <summary>
        /// One GGA and one RMC sentence for the fix at the given time.
        /// </summary>
        private string Sentences(DateTime utc)
        {
            var (latitude, longitude) = _Path.At(utc);
            string time = utc.ToString("HHmmss.ff", CultureInfo.InvariantCulture);
            string position = Angle(latitude, 2) + "," + (latitude < 0 ? "S" : "N") + "," + Angle(longitude, 3) + "," + (longitude < 0 ? "W" : "E");
            string gga = string.Format(CultureInfo.InvariantCulture, "GPGGA,{0},{1},{2},{3:00},{4:0.0},{5:0.000},M,0.0,M,1.0,0000",
                time, position, _Quality, _Satellites, _Hdop, _Path.Altitude);
            string rmc = string.Format(CultureInfo.InvariantCulture, "GPRMC,{0},A,{1},{2:0.000},{3:0.0},{4},,,D",
                time, position, _Path.Speed * 3600 / 1852, _Path.Heading, utc.ToString("ddMMyy", CultureInfo.InvariantCulture));
            return Sentence(gga) + Sentence(rmc);
        }

        /// <summary>
        /// Sends the fixes until the app or the device closes the link.
        /// </summary>
        protected override void Serve(NetworkStream stream)
        {
            new Thread(() => PrintReceived(stream)) { IsBackground = true }.Start();
            while (!Stopped)
            {
                Send(stream, Sentences(DateTime.UtcNow));
                Thread.Sleep(_Interval);
            }
        }

        private void PrintReceived(NetworkStream stream)
        {
            var buffer = new byte[256];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    Print("received " + Encoding.ASCII.GetString(buffer, 0, read));
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
            {
                // The link ended; Serve reports it.
            }
        }

        /// <summary>
        /// Degrees as NMEA (d)ddmm.mmmmmm without a sign.
        /// </summary>
        private static string Angle(double degrees, int degreeDigits)
        {
            degrees = Math.Abs(degrees);
            int whole = (int)degrees;
            return whole.ToString(new string('0', degreeDigits), CultureInfo.InvariantCulture)
                + ((degrees - whole) * 60).ToString("00.000000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "$" + body + "*" + the XOR of the body's bytes in hex + CR LF.
        /// </summary>
        private static string Sentence(string body)
        {
            int checksum = 0;
            foreach (char c in body)
            {
                checksum ^= c;
            }
            return "$" + body + "*" + checksum.ToString("X2") + "\r\n";
        }
    }
}
