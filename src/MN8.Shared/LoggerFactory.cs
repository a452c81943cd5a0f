/*
 * Builds a Serilog logger that writes short lines to the console and timestamped lines to a shared
 * rolling file, enriched with log context, thread id and machine name.
 */
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace MN8.Shared.Logging
{
    public class LoggerFactory
    {
      public ILogger CreateLogger(string filename, LogEventLevel level = LogEventLevel.Debug) {
        // The switch starts at Information, but its initializer sets it to level, so the default
        // admits Debug; each file is capped at 1 GiB and 31 files are kept.
        return 
          new LoggerConfiguration()
            .MinimumLevel.ControlledBy(
              new LoggingLevelSwitch(Serilog.Events.LogEventLevel.Information) { MinimumLevel = level } )
            .Enrich.FromLogContext()
            .Enrich.WithThreadId()
            .Enrich.WithMachineName()
            .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
            .WriteTo.RollingFile(filename, outputTemplate:
              "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Message}{NewLine}{Exception}", fileSizeLimitBytes: 1024 * 1024 * 1024, retainedFileCountLimit: 31, shared: true)
            .CreateLogger();
      }
    }
}
