/*
 * Static entry point that builds Logger objects from a registered ILogSystem and a source name,
 * both kept in static fields. The main, debug and exception loggers are created lazily once and
 * then cached. Every other getter builds a new Logger on each call. Call RegisterLogSystem and
 * SetSourceName before the first access to a cached logger. That logger is built with whatever
 * factory and source name are set at that moment and is never rebuilt.
 */
namespace Scout.Infrastructure.Logging
{
    public static class LogManager
    {
        #region Private Fields
        /// <summary>
        /// Null until RegisterLogSystem is called. Loggers created before then receive null as
        /// their factory.
        /// </summary>
        private static ILogSystem _logFactory;
        /// <summary>
        /// One lock is shared by all three lazy getters, so creating one cached logger briefly
        /// blocks the creation of the others.
        /// </summary>
        private static readonly object Locker = new object();

        private static string _sourceName;
        #endregion

        #region Public methods
        
        public static void SetSourceName(string sourceName)
        {
            // Affects only loggers created after this call. Cached loggers that already exist keep
            // the old name.
            _sourceName = sourceName;
        }
        /// <summary>
        /// Gets the main log.
        /// </summary>
        /// <value>The main log.</value>
        public static Logger MainLog
        {
            get
            {
                // Fast path without the lock once the logger exists.
                if (_mainLogger != null)
                {
                    return _mainLogger;
                }

                lock (Locker)
                {
                    // Checked again inside the lock, because another thread may have created the
                    // logger between the first check and taking the lock. Without this check two
                    // instances could be built and one would be lost.
                    if (_mainLogger == null)
                    {
                        _mainLogger = new Logger(_logFactory, _sourceName, "main");
                    }
                }

                return _mainLogger;
            }
        }

        public static Logger DebugLog
        {
            get
            {
                if (_debugLogger != null)
                {
                    return _debugLogger;
                }

                lock (Locker)
                {
                    if (_debugLogger == null)
                    {
                        _debugLogger = new Logger(_logFactory, _sourceName, "debug");
                    }
                }

                return _debugLogger;
            }
        }

        public static Logger ExceptionLog
        {
            get
            {
                if (_exceptionLogger != null)
                {
                    return _exceptionLogger;
                }

                lock (Locker)
                {
                    if (_exceptionLogger == null)
                    {
                        _exceptionLogger = new Logger(_logFactory, _sourceName, "exception");
                    }
                }

                return _exceptionLogger;
            }
        }

        /// <summary>
        /// Get Logger for the current class.
        /// </summary>
        /// <returns></returns>
        public static Logger GetCurrentClassLogger()
        {
            // Passes null as the logger name and returns a fresh instance on every call.
            return new Logger(_logFactory, _sourceName, null);
        }

        /// <summary>
        /// Gets the named logger.
        /// </summary>
        /// <param name="name">The name of the logger.</param>
        /// <returns></returns>
        public static Logger GetLogger(string name)
        {
            // Not cached: two calls with the same name return two distinct Logger objects.
            return new Logger(_logFactory, _sourceName, name);
        }

        #endregion

        /// <summary>
        /// Backing fields for the three lazily created loggers. They are set once under Locker and
        /// read without it afterwards.
        /// </summary>
        private static Logger _mainLogger;
        private static Logger _debugLogger;
        private static Logger _exceptionLogger;

        /// <summary>
        /// Registers the log.
        /// </summary>
        /// <param name="factory">Log system</param>
        public static void RegisterLogSystem(ILogSystem factory)
        {
            // Replacing the factory does not touch loggers already handed out, including the
            // cached ones.
            _logFactory = factory;
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <param name="factory">Log system instance.</param>
        /// <param name="sourceName">Source name.</param>
        /// <param name="loggerName">Logger name.</param>
        /// <returns>Logger</returns>
        public static Logger GetLogger(ILogSystem factory, string sourceName, string loggerName)
        {
            // Ignores both the registered factory and the stored source name and uses only the
            // arguments.
            return new Logger(factory, sourceName, loggerName);
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <param name="sourceName">Source name.</param>
        /// <param name="loggerName">Logger name.</param>
        /// <returns>Logger</returns>
        public static Logger GetLogger(string sourceName, string loggerName)
        {
            // Uses the registered factory but the caller's source name in place of the stored one.
            return new Logger(_logFactory, sourceName, loggerName);
        }
    }
}
