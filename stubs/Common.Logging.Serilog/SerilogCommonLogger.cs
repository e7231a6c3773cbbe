// Stand-in for the Common.Logging.Serilog adapter, which NuGet does not serve: it routes
// Common.Logging's loggers to a Serilog logger.
using System;
using Common.Logging.Factory;
using global::Serilog.Events;

namespace Common.Logging.Serilog
{
    /// <summary>
    /// One Common.Logging logger that writes each message as a Serilog event at the matching level.
    /// </summary>
    public class SerilogCommonLogger : AbstractLogger
    {
        private readonly global::Serilog.ILogger _Logger;

        /// <summary>
        /// Writes through the given Serilog logger.
        /// </summary>
        public SerilogCommonLogger(global::Serilog.ILogger logger)
        {
            _Logger = logger;
        }

        /// <summary>
        /// True when Serilog writes Verbose events.
        /// </summary>
        public override bool IsTraceEnabled => _Logger.IsEnabled(LogEventLevel.Verbose);

        /// <summary>
        /// True when Serilog writes Debug events.
        /// </summary>
        public override bool IsDebugEnabled => _Logger.IsEnabled(LogEventLevel.Debug);

        /// <summary>
        /// True when Serilog writes Information events.
        /// </summary>
        public override bool IsInfoEnabled => _Logger.IsEnabled(LogEventLevel.Information);

        /// <summary>
        /// True when Serilog writes Warning events.
        /// </summary>
        public override bool IsWarnEnabled => _Logger.IsEnabled(LogEventLevel.Warning);

        /// <summary>
        /// True when Serilog writes Error events.
        /// </summary>
        public override bool IsErrorEnabled => _Logger.IsEnabled(LogEventLevel.Error);

        /// <summary>
        /// True when Serilog writes Fatal events.
        /// </summary>
        public override bool IsFatalEnabled => _Logger.IsEnabled(LogEventLevel.Fatal);

        /// <summary>
        /// The message text is passed as a property, not as a template, so braces in it are
        /// written as they are.
        /// </summary>
        protected override void WriteInternal(LogLevel level, object message, Exception exception)
        {
            LogEventLevel serilogLevel;
            switch (level)
            {
                case LogLevel.Trace:
                    serilogLevel = LogEventLevel.Verbose;
                    break;
                case LogLevel.Debug:
                    serilogLevel = LogEventLevel.Debug;
                    break;
                case LogLevel.Info:
                    serilogLevel = LogEventLevel.Information;
                    break;
                case LogLevel.Warn:
                    serilogLevel = LogEventLevel.Warning;
                    break;
                case LogLevel.Error:
                    serilogLevel = LogEventLevel.Error;
                    break;
                case LogLevel.Fatal:
                    serilogLevel = LogEventLevel.Fatal;
                    break;
                default:
                    return;
            }
            _Logger.Write(serilogLevel, exception, "{Message:l}", message?.ToString());
        }
    }
}
