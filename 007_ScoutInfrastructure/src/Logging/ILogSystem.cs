/*
 * Creates a logger for a given source name and log name.
 */
namespace Scout.Infrastructure.Logging
{
    public interface ILogSystem
    {
        ILogger CreateLogger(string sourceName, string logName);
    }
}
