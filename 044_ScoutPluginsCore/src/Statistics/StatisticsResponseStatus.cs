namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Busy is distinct from Error and is kept apart from failures.
    /// </summary>
    public enum StatisticsResponseStatus : byte
    {
        Unknown = 0,
        OK = 1,
        Busy = 2,
        Error = 3
    }
}
