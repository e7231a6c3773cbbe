using System;
using System.Collections.Generic;

namespace RenviRio.Parameters
{
    /// <summary>
    /// Describes an application's parameters and how a client GUI groups them into pages.
    /// </summary>
    public class ApplicationConfiguration
    {
        /// <summary>
        /// Part number of the controller software the configuration belongs to.
        /// </summary>
        public uint SoftwarePartNumber { get; set; }

        /// <summary>
        /// Display name of the configuration.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Version text of the configuration.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// When the configuration was last changed.
        /// </summary>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// The pages and categories, each listing the ids of the parameters it shows.
        /// </summary>
        public List<ApplicationParameterConfig> Configs { get; set; }

        /// <summary>
        /// The description of every parameter the categories name.
        /// </summary>
        public List<Parameter> Parameters { get; set; }
    }
}
