/*
 * A named log target that accepts entries and returns a boolean result.
 */
namespace Scout.Infrastructure.Logging
{
    public interface ILogger
    {
        string Name { get; }
        bool Log(LogEntry logEntry);
    }
}
