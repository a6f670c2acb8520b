using System;

namespace Scout.Infrastructure.Logging
{
    /// <summary>
    /// Named logger handed out by LogManager. Builds a LogEntry for each call and passes it to the
    /// ILogger that the log system created for this source and name.
    /// </summary>
    public class Logger : ILogger
    {
        #region Private Fields
        private readonly ILogger _logger;
        #endregion

        public Logger(ILogSystem logSystem, string sourceName, string loggerName)
        {
            // Without a registered log system (or when it gives no logger) entries are discarded,
            // so logging before start-up never throws.
            _logger = logSystem?.CreateLogger(sourceName, loggerName) ?? new NullLogger();
        }

        public string Name
        {
            get { return _logger.Name; }
        }

        #region Public methods
        public bool Log(LogEntry logEntry)
        {
            return _logger.Log(logEntry);
        }

        public void Log(ErrorLevel level, string message)
        {
            Log(new LogEntry(level, message));
        }

        public void Exception(ErrorLevel level, string message, Exception exception)
        {
            Log(new LogEntry(level, message, exception));
        }

        public void Trace(string message)
        {
            Log(ErrorLevel.Trace, message);
        }

        public void Debug(string message)
        {
            Log(ErrorLevel.Debug, message);
        }

        public void Info(string message)
        {
            Log(ErrorLevel.Info, message);
        }

        public void Warning(string message)
        {
            Log(ErrorLevel.Warning, message);
        }

        public void WarningException(Exception exception)
        {
            Exception(ErrorLevel.Warning, exception?.Message, exception);
        }

        public void Error(string message)
        {
            Log(ErrorLevel.Error, message);
        }

        public void Error(Exception exception)
        {
            Log(new LogEntry(exception));
        }

        public void ErrorException(Exception exception)
        {
            Log(new LogEntry(exception));
        }

        public void ErrorException(string message, Exception exception)
        {
            Exception(ErrorLevel.Error, message, exception);
        }
        #endregion
    }
}
