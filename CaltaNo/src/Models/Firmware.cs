/*
 * Plain firmware record (id, numeric version, product, file name, creation time), stored as JSON
 * by `FirmwareTempSerializer`.
 */
using System;

namespace CaltaNo.Models
{
    public class Firmware
    {
        public string Id { get; set; }

        public float Version { get; set; }

        public string Product { get; set; }

        public string FileName { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
