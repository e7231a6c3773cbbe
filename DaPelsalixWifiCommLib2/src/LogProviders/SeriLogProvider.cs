/*
 * Sets up the process-wide Serilog logger under the storage path and routes Common.Logging through
 * it, so GetLogger<T> returns loggers that write to those files. CloseAndFlush empties the async
 * buffer.
 */
using Common.Logging;
using Common.Logging.Serilog;
using Common.Tools;
using DaPelsalixWifiCommLib2.Interfaces;
using Serilog;
using System;

namespace DaPelsalixWifiCommLib2.LogProviders
{
    public class SeriLogProvider : ILogProvider
    {
        public SeriLogProvider(IStorage storage)
        {
            {
                var path = storage.Path;
                // Assigning the static Log.Logger replaces any earlier logger. {Date} starts one
                // file per day, each capped at 1024^3 bytes, with 31 kept and a 10000-event async
                // buffer.
                Log.Logger = new LoggerConfiguration()
                     .MinimumLevel.Debug()
                     .WriteTo.Async(a => a.RollingFile(System.IO.Path.Combine(path, "DA_SERI_LOG-{Date}.txt"), fileSizeLimitBytes: 1024 * 1024 * 1024, retainedFileCountLimit: 31,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] ({ThreadId}) [{SourceContext}] {Message}{NewLine}{Exception}"), 10000)
                    .CreateLogger();
            }
            LogManager.Adapter = new SerilogFactoryAdapter(Log.Logger);
        }

        public ILog GetLogger<T>() => LogManager.GetLogger<T>();

        public void CloseAndFlush() => Log.CloseAndFlush();
    }
}
