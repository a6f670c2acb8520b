/*
 * Wraps the platform logging subsystem behind ILogSystem. Each created logger wraps one platform
 * logger, and entries are routed by level to that logger's debug, trace, warning or error method.
 * The source and log names passed in are not used, because every logger is requested under the
 * same fixed name.
 */
using System;
using Scout.Platform.Foundation.Components.Diagnostics;

namespace Scout.Infrastructure.Logging
{
    public class LogSystemAdapter : ILogSystem
    {
        private readonly ISpfLoggingSubsystem _spfLoggingSubsystem;

        public LogSystemAdapter(ISpfLoggingSubsystem spfLoggingSubsystem)
        {
            if (spfLoggingSubsystem == null)
            {
                throw new ArgumentNullException(nameof(spfLoggingSubsystem));
            }

            _spfLoggingSubsystem = spfLoggingSubsystem;
        }

        public ILogger CreateLogger(string sourceName, string logName)
        {
            return new SpfLoggerAdapter(_spfLoggingSubsystem.CreateLogger(@"SpfLoggingSubsystem"));
        }

        private class SpfLoggerAdapter : ILogger
        {
            public string Name { get; }
            private readonly ISpfLogger _spfLogger;

            public SpfLoggerAdapter(ISpfLogger spfLogger)
            {
                _spfLogger = spfLogger;
            }

            public bool Log(LogEntry logEntry)
            {
                // Returns false only when there is no entry or no wrapped logger. Every other case
                // logs and returns true.
                if (logEntry == null || _spfLogger == null)
                {
                    return false;
                }

                // Info is written at debug level, as are None and any unlisted level. Fatal shares
                // the error method.
                switch (logEntry.Level)
                {
                    case ErrorLevel.None:
                    case ErrorLevel.Debug:
                        _spfLogger.LogDebug(logEntry.Message, logEntry.Exception);
                        return true;
                    case ErrorLevel.Info:
                        _spfLogger.LogDebug(logEntry.Message, logEntry.Exception);
                        return true;
                    case ErrorLevel.Trace:
                        _spfLogger.LogTrace(logEntry.Message, logEntry.Exception);
                        return true;
                    case ErrorLevel.Warning:
                        _spfLogger.LogWarning(logEntry.Message, logEntry.Exception);
                        return true;
                    case ErrorLevel.Error:
                    case ErrorLevel.Fatal:
                        _spfLogger.LogError(logEntry.Message, logEntry.Exception);
                        return true;
                    default:
                        _spfLogger.LogDebug(logEntry.Message, logEntry.Exception);
                        return true;
                }
            }
        }
    }
}
