using SelleTia;

namespace CaltaNo
{
    /// <summary>
    /// Picks the track serializer of the chosen log format.
    /// </summary>
    public static class TrackSerializerFactory
    {
        /// <summary>
        /// The serializer adds the format's extension to path.
        /// </summary>
        public static ITrackSerializer Create(LogFormat format, string path)
        {
            return format == LogFormat.KML ? new KmlSerializer(path) : new XyzSerializer(path);
        }
    }
}
