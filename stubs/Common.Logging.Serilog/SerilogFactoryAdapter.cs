// Stand-in for the Common.Logging.Serilog adapter, which NuGet does not serve: it routes
// Common.Logging's loggers to a Serilog logger.
using Common.Logging.Factory;

namespace Common.Logging.Serilog
{
    /// <summary>
    /// Hands Common.Logging a logger per name that writes through one Serilog logger, with the
    /// name as the event's SourceContext.
    /// </summary>
    public class SerilogFactoryAdapter : AbstractCachingLoggerFactoryAdapter
    {
        private readonly global::Serilog.ILogger _Logger;

        /// <summary>
        /// Routes every logger this adapter creates to the given Serilog logger.
        /// </summary>
        public SerilogFactoryAdapter(global::Serilog.ILogger logger)
        {
            _Logger = logger;
        }

        /// <summary>
        /// Creates the logger for one name; the base class caches it per name.
        /// </summary>
        protected override ILog CreateLogger(string name)
        {
            return new SerilogCommonLogger(_Logger.ForContext(global::Serilog.Core.Constants.SourceContextPropertyName, name));
        }
    }
}
