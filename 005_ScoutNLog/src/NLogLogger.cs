/*
 * Turns a logging entry into an NLog event and passes it to an NLog logger chosen when the object
 * is built. The constructor picks a logger by name or falls back to the current class logger. Log
 * copies the level, message, time, exception and data onto the event, then reports whether it was
 * written.
 */
using System;
using NLog;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
// NLog has types of the same names; these are the ones meant here.
using ILogger = Scout.Infrastructure.Logging.ILogger;
using Logger = NLog.Logger;
using LogManager = NLog.LogManager;

namespace Scout.NLog
{
    public class NLogLogger : ILogger
    {
        private readonly Logger _logger = null;

        public string Name => _logger?.Name;

        public bool Log(LogEntry logEntry)
        {
            if (_logger == null) return false;
            LogEventInfo logEven = new LogEventInfo { LoggerName = Name };
            // A level outside the seven listed cases leaves the event's Level unset.
            switch (logEntry.Level)
            {
                case ErrorLevel.Off: logEven.Level = LogLevel.Off; break;
                case ErrorLevel.Trace: logEven.Level = LogLevel.Trace; break;
                case ErrorLevel.Debug: logEven.Level = LogLevel.Debug; break;
                case ErrorLevel.Info: logEven.Level = LogLevel.Info; break;
                case ErrorLevel.Warn: logEven.Level = LogLevel.Warn; break;
                case ErrorLevel.Error: logEven.Level = LogLevel.Error; break;
                case ErrorLevel.Fatal: logEven.Level = LogLevel.Fatal; break;
            }
            logEven.Message = logEntry.Message;
            logEven.TimeStamp = logEntry.TimeStamp;
            if (logEntry.Exception != null)
            {
                logEven.Exception = logEntry.Exception;
            }
            if (logEntry.Data != null && logEntry.Data.Count > 0)
            {
                foreach (var keyValue in logEntry.Data)
                {
                    logEven.Properties.Add(keyValue.Key, keyValue.Value);
                }
            }
            try
            {
                // A false result covers three cases: no logger, a level the configuration
                // disables, or an IndexOutOfRangeException while writing.
                if (!_logger.IsEnabled(logEven.Level)) return false;
                _logger.Log(logEven);
                return true;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        internal NLogLogger(string name = null)
        {
            // Null and "" both fall back to the class logger, so NLogLogger(null) and
            // NLogLogger("") behave alike.
            _logger = !string.IsNullOrEmpty(name) ? LogManager.GetLogger(name) : LogManager.GetCurrentClassLogger();
        }
    }
}
