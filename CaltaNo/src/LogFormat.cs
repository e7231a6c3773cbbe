namespace CaltaNo
{
    /// <summary>
    /// Different file formats for the logs
    /// </summary>
    public enum LogFormat
    {
        /// <summary>
        /// Implicit values 0 and 1. Reordering changes any stored numeric value.
        /// </summary>
        XYZ,
        KML
    }
}
