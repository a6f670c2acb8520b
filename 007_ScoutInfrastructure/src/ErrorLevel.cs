namespace Scout.Infrastructure
{
    /// <summary>
    /// Ordered from no logging up to the most severe level.
    /// </summary>
    public enum ErrorLevel
    {
        None,
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal,

        // Other names callers use for the same levels (NLog's names and the alert severities).
        Off = None,
        Warn = Warning,
        MildError = Warning,
        Major = Error,
        Critical = Fatal
    }
}
