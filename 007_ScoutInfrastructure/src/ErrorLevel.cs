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
        Fatal
    }
}
