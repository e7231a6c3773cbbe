/*
 * Caches an array of `Firmware` records as JSON in one fixed file in the app cache directory,
 * reading and writing it through the base `Serializer`. `Serialize` writes nothing for a null or
 * empty array, so any earlier file is left as it is. `Deserialize` returns null when the file
 * content is null or empty.
 */
using System;
using SelleTia.Serialization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace CaltaNo.Serialization
{
    public class FirmwareTempSerializer : Serializer
    {
        private static readonly string TempStoreName = "Firmware.alreno";
        /// <summary>
        /// The path is built once, when the type is first used, so `App.CacheDirectory` must
        /// already be set by then.
        /// </summary>
        private static readonly string _tempStorePath = System.IO.Path.Combine(App.CacheDirectory, TempStoreName);

        public FirmwareTempSerializer() : base(_tempStorePath) { }

        public void Serialize(Models.Firmware[] firmwares)
        {
            if (firmwares != null && firmwares.Count() > 0)
            {
                string tempContent = JsonConvert.SerializeObject(firmwares);
                WriteToFile(tempContent);
            }
        }

        public Models.Firmware[] Deserialize()
        {
            string tempContent = ReadFile();
            if (tempContent?.Length > 0)
            {
                // The `as` cast gives null if the JSON does not deserialize to a `Firmware` array.
                return JsonConvert.DeserializeObject(tempContent, typeof(Models.Firmware[])) as Models.Firmware[];
            }
            return null;
        }
    }
}
