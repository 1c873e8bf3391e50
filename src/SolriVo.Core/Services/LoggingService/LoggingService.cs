/*
 * Logging facade whose calls all forward to a provider set at run time. Until SetLoggingProvider
 * is given a logger, every log call is dropped and GetLoggerLocation returns null; passing null
 * drops output again.
 */
using System;

namespace SolriVo.Core.Services.LoggingService
{
    public interface ILogger
    {
        string GetLoggerLocation();

        void LogError(string message, Exception exception = null);

        void LogInfo(string message);

        void LogWarning(string message, Exception exception = null);
    }

    public interface ILoggingService : ILogger
    {
        void SetLoggingProvider(ILogger logger);
    }

    public class LoggingService : ILoggingService
    {
        private ILogger Provider { get; set; }

        /// <summary>
        /// Replaces the provider for every caller that shares this service instance.
        /// </summary>
        public void SetLoggingProvider(ILogger logger) => Provider = logger;

        public string GetLoggerLocation() => Provider?.GetLoggerLocation();

        public void LogError(string message, Exception exception = null) => Provider?.LogError(message, exception);

        public void LogInfo(string message) => Provider?.LogInfo(message);

        public void LogWarning(string message, Exception exception = null) => Provider?.LogWarning(message, exception);
    }
}
