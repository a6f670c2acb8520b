/*
 * Holds one log record: a level, a message, an optional exception, a free-form Data dictionary and
 * a timestamp. Every constructor chains to the parameterless one, so Data is never null on a new
 * entry and the timestamp is the moment the entry was built.
 */
using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Logging
{
    public class LogEntry
    {
        public LogEntry()
        {
            Data = new Dictionary<string, object>();
            // DateTime.Now gives local time, not UTC.
            TimeStamp = DateTime.Now;
        }

        public LogEntry(ErrorLevel logLevel, string message)
            : this()
        {
            Level = logLevel;
            Message = message;
        }

        public LogEntry(ErrorLevel logLevel, string message, Exception exception)
            : this()
        {
            Level = logLevel;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// The level is fixed to Error. A null exception gives an empty message instead of throwing
        /// on exception.Message.
        /// </summary>
        public LogEntry(Exception exception)
            : this(ErrorLevel.Error, exception == null ? string.Empty : exception.Message, exception)
        {
        }

        public string Message { get; set; }

        public ErrorLevel Level { get; set; }

        public Dictionary<string, object> Data { get; set; }

        public DateTime TimeStamp { get; set; }

        public Exception Exception { get; set; }
    }
}
