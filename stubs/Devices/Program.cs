// Stand-in for the devices and servers the app talks to, which are not on these machines: the
// Bluetooth GNSS receiver, the two Wi-Fi grade controllers, the firmware server and a WMS server.
// One console program; each subcommand starts one of them on 127.0.0.1 until the program is
// stopped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Devices
{
    /// <summary>
    /// Parses the subcommand and its options (--name value, a repeated option gives several
    /// values) and starts the device or server.
    /// </summary>
    public static class Program
    {
        private const string Usage = @"usage: dotnet run --project stubs/Devices -- COMMAND [--option value ...]
  gnss        --port P [PATH] [--interval 200] [--quality 4] [--sats 14] [--hdop 0.8]
  controller  [--port 2000] [PATH] [--min 250] [--max 600]
  alreno      [--port 2000] [PATH] [--interval 500] [--fix rtk] [--version 1.0] [--type Alreno]
  firmware    --port P --dir FOLDER
  wms         --port P --layer NAME,WEST,SOUTH,EAST,NORTH [--layer ...]
PATH: [--lat 49.7107] [--lon -98.5268] [--alt 250] [--heading 0] [--speed 2] (degrees, metres, m/s)";

        /// <summary>
        /// Starts the device or server named by the first argument and keeps it running.
        /// </summary>
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, List<string>>();
            for (int i = 1; i + 1 < args.Length && args[i].StartsWith("--", StringComparison.Ordinal); i += 2)
            {
                options.TryAdd(args[i].Substring(2), new List<string>());
                options[args[i].Substring(2)].Add(args[i + 1]);
            }
            string Text(string name, string value) => options.TryGetValue(name, out List<string> values) ? values.Last() : value;
            double Number(string name, double value) => double.Parse(Text(name, value.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            int Whole(string name, int value) => (int)Number(name, value);
            var path = new DevicePath(Number("lat", 49.7107), Number("lon", -98.5268), Number("alt", 250), Number("heading", 0), Number("speed", 2));

            IDisposable started;
            switch (args.FirstOrDefault())
            {
                case "gnss":
                    var receiver = new GnssReceiver(Whole("port", 5101), path, Whole("interval", 200), Whole("quality", 4), Whole("sats", 14), Number("hdop", 0.8), Console.Out);
                    receiver.Start();
                    started = receiver;
                    break;
                case "controller":
                    var controller = new GradeController(Whole("port", 2000), path, (ushort)Whole("min", 250), (ushort)Whole("max", 600), Console.Out);
                    controller.Start();
                    started = controller;
                    break;
                case "alreno":
                    var alreno = new AlrenoController(Whole("port", 2000), path, Whole("interval", 500), Text("fix", "rtk"), Text("version", "1.0"), Text("type", "Alreno"), Console.Out);
                    alreno.Start();
                    started = alreno;
                    break;
                case "firmware":
                    var firmware = new FirmwareServer(Whole("port", 5102), Text("dir", "."), Console.Out);
                    firmware.Start();
                    started = firmware;
                    break;
                case "wms":
                    var layers = (options.TryGetValue("layer", out List<string> given) ? given : new List<string>()).Select(l => l.Split(','))
                        .Select(f => (f[0], double.Parse(f[1], CultureInfo.InvariantCulture), double.Parse(f[2], CultureInfo.InvariantCulture),
                            double.Parse(f[3], CultureInfo.InvariantCulture), double.Parse(f[4], CultureInfo.InvariantCulture))).ToList();
                    var wms = new WmsServer(Whole("port", 5103), layers, Console.Out);
                    wms.Start();
                    started = wms;
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
            using (started)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
