// Stand-in for the firmware server that FirmwareUpdateService asks for the controller's firmware
// list and that the controller downloads an update from.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Devices
{
    /// <summary>
    /// Serves the firmware files of a folder: GET .../{product} gives the JSON list of them (Id,
    /// Version, Product, FileName, CreatedOn) and GET .../update/{Id} the bytes of one. A file's
    /// Id is its name without extension, its version the last number in that name (fw-3.5.bin is
    /// 3.5) and its date the file's last write.
    /// </summary>
    public sealed class FirmwareServer : HttpDevice
    {
        private readonly string _Folder;

        /// <summary>
        /// A server on the port for the files in the folder, read at each request.
        /// </summary>
        public FirmwareServer(int port, string folder, TextWriter log)
            : base("firmware", port, log)
        {
            _Folder = folder;
        }

        /// <summary>
        /// The list, or one file's bytes, or 404 for a file that is not there.
        /// </summary>
        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string[] segments = request.Url.AbsolutePath.Trim('/').Split('/');
            string[] files = Directory.GetFiles(_Folder).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            if (segments.Length >= 2 && segments[segments.Length - 2] == "update")
            {
                string file = files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Uri.UnescapeDataString(segments.Last()));
                Reply(response, file == null ? 404 : 200, "application/octet-stream", file == null ? new byte[0] : File.ReadAllBytes(file));
                return;
            }
            var list = files.Select(f => new
            {
                Id = Path.GetFileNameWithoutExtension(f),
                Version = float.Parse(Regex.Matches(Path.GetFileNameWithoutExtension(f), @"\d+(\.\d+)?").Select(m => m.Value).LastOrDefault() ?? "0", System.Globalization.CultureInfo.InvariantCulture),
                Product = segments.Last(),
                FileName = Path.GetFileName(f),
                CreatedOn = File.GetLastWriteTimeUtc(f),
            });
            Reply(response, 200, "application/json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(list)));
        }
    }
}
