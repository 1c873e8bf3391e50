/*
 * Adapts the logging interface to a rolling file writer that caps its log at 5 MiB, so each info,
 * warning or error call becomes one entry tagged with the fixed originator "SolriVo" and
 * Category.All, and errors first have their exception chain folded into the message text.
 */
using System;

using SolriVo.Core.Services.LoggingService;
using SolriVo.Host.Services.LoggingService.InfraLogWriter;

namespace SolriVo.Host.Services.LoggingService.Logger
{
    public class Logger : ILogger, IDisposable
    {
        private RollingFileWriter RollingFileWriter { get; }

        public Logger(string logPath)
        {
            RollingFileWriter = new RollingFileWriter(logPath);
        }

        public void Dispose() => RollingFileWriter?.Dispose();

        public string GetLoggerLocation() => RollingFileWriter.FileName;

        public void LogError(string message, Exception exception = null)
        {
            RollingFileWriter.Write(FormatMessage(message, exception), "SolriVo", Severity.Error, Category.All);
        }

        public void LogInfo(string message) => RollingFileWriter.Write(message, "SolriVo", Severity.Informational, Category.All);

        public void LogWarning(string message, Exception exception = null) 
        {
            RollingFileWriter.Write(message, "SolriVo", Severity.Warning, Category.All);
        }

        /// <summary>
        /// Builds the error text from the message and the exception, then walks the InnerException
        /// chain one level per pass: for exception A wrapping B wrapping C, the result holds A,
        /// then "InnerException: B", then "InnerException: C". A null exception leaves only the
        /// message and the separators.
        /// </summary>
        private string FormatMessage(string message, Exception exception)
        {
            string msg = $"{message}: {Environment.NewLine}{Environment.NewLine} {exception}";

            while (exception?.InnerException != null)
            {
                msg += $"{Environment.NewLine}{Environment.NewLine}InnerException: {exception.InnerException}";
                exception = exception.InnerException;
            }

            return msg;
        }
    }
}
