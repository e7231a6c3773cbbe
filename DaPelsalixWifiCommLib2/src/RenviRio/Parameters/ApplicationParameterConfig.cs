using System.Collections.Generic;

namespace RenviRio.Parameters
{
    /// <summary>
    /// One category of parameters on a page of the client GUI.
    /// </summary>
    public class ApplicationParameterConfig
    {
        /// <summary>
        /// The kind of page the category appears on.
        /// </summary>
        public PageType PageType { get; set; }

        /// <summary>
        /// The category's name.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The Category of the enclosing category, or null for a top-level one.
        /// </summary>
        public string ParentCategory { get; set; }

        /// <summary>
        /// The ids of the parameters the category shows.
        /// </summary>
        public List<ParameterId> Parameters { get; set; }
    }
}
