/*
 * Checks that the logger built by LoggerFactory, once set on the static Logger, writes Information
 * and Error events to a rolling file and drops Debug ones.
 */
using System;
using System.IO;
using MN8.Shared.Logging;
using Serilog.Events;
using Xunit;

namespace MN8.Shared.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void MessagesFromInformationOnLandInTheRollingFile()
        {
            var dir = TestData.NewFolder();
            var logger = new LoggerFactory().CreateLogger(Path.Combine(dir, "mn8.log"), LogEventLevel.Information);
            // Logger's static methods write through the logger set here. It is reset to null at
            // the end so no later test writes through this disposed one.
            Logger.SetLogger(logger);

            Logger.Information("Altitude computed");
            Logger.Exception(new InvalidOperationException("no tile"));
            Logger.Exception(new Exception("outer", new IOException("disk gone")));
            // Debug is below the Information minimum, so it never reaches the file.
            logger.Debug("dropped");
            ((IDisposable)logger).Dispose();
            Logger.SetLogger(null);

            // The rolling file gets a suffix between name and extension, so it is found by
            // pattern. The logger was disposed first so the text is flushed to it.
            var log = System.IO.File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "mn8-*.log")));
            Assert.Contains("[Information] Altitude computed", log);
            Assert.Contains("[Error] An error occurred: \"System.InvalidOperationException: no tile\"", log);
            // An exception with an inner one also logs the inner exception's type and message.
            Assert.Contains("Inner: \"System.IO.IOException: disk gone\"", log);
            Assert.DoesNotContain("dropped", log);
        }
    }
}
