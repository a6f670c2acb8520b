/*
 * Logger that discards every entry. Log reports success without doing anything, and the name is
 * always "null".
 */
namespace Scout.Infrastructure.Logging
{
    public class NullLogger : ILogger
    {
        public string Name { get { return "null"; } }

        public bool Log(LogEntry logEntry)
        {
            return true;
        }
    }
}
