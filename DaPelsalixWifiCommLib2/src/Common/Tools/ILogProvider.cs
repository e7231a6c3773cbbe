using Common.Logging;

namespace Common.Tools
{
    /// <summary>
    /// Hands out loggers, one per class that logs.
    /// </summary>
    public interface ILogProvider
    {
        /// <summary>
        /// The logger named after the type T.
        /// </summary>
        ILog GetLogger<T>();
    }
}
