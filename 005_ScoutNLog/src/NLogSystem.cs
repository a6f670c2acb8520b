using NLog;
using NLog.Config;
using Scout.Infrastructure.Logging;
// NLog has types of the same names; these are the ones meant here.
using ILogger = Scout.Infrastructure.Logging.ILogger;
using LogManager = NLog.LogManager;

namespace Scout.NLog
{
    public class NLogSystem : ILogSystem
    {
        public static NLogSystem CreateByConfig(string customConfigPath)
        {
            // Replaces the configuration shared by every NLog logger in the process, not just
            // loggers from this instance.
            LogManager.Configuration = new XmlLoggingConfiguration(customConfigPath);
            return new NLogSystem();
        }

        public ILogger CreateLogger(string sourceName, string logName)
        {
            // sourceName is not used; only logName picks the NLog logger.
            return new NLogLogger(logName);
        }
    }
}
