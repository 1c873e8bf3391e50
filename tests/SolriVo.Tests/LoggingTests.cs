/*
 * Tests for the host's Logger and RollingFileWriter, each writing to a fresh temporary file that
 * is read back after the writer is disposed.
 */
using System;
using System.IO;

using SolriVo.Host.Services.LoggingService.InfraLogWriter;
using SolriVo.Host.Services.LoggingService.Logger;
using Xunit;

namespace SolriVo.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LoggerWritesEveryInnerExceptionOfAnError()
        {
            string logFile = Path.GetTempFileName();
            using (var logger = new Logger(logFile))
                logger.LogError("failed", new Exception("outer", new Exception("middle", new Exception("inner"))));

            string log = File.ReadAllText(logFile);
            // The outer exception is not asserted; only the two nested ones must each appear with
            // an InnerException label.
            Assert.Contains("InnerException: System.Exception: middle", log);
            Assert.Contains("InnerException: System.Exception: inner", log);
        }

        [Fact]
        public void LogWriterSplitsAMessageOverTheLimitAfterAWarning()
        {
            string logFile = Path.GetTempFileName();
            // Two pieces of exactly the limit plus three characters: the test expects a warning
            // line, then each piece as its own entry, four lines in all.
            string[] pieces = { new string('a', LogWriter.MessageLengthLimit), new string('b', LogWriter.MessageLengthLimit), "ccc" };
            using (var writer = new RollingFileWriter(logFile))
                writer.Write(string.Concat(pieces), "test", Severity.Informational, Category.All);

            string[] entries = File.ReadAllLines(logFile);
            Assert.Equal(4, entries.Length);
            Assert.Contains("Warning\tNotification\ttest\tFollowing message exceeded the length limit", entries[0]);
            for (int i = 0; i < pieces.Length; i++)
                Assert.EndsWith("\t" + pieces[i], entries[i + 1]);
        }
    }
}
