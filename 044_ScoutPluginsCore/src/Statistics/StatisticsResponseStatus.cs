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
        Error = 3,
        // The server has built the statistics: the start attempts stop.
        ServerStatisticsBuild = 4,
        // The request was cancelled: the track request ends with nothing.
        Cancelled = 5,
        // With a session id the track start attempts stop and its chunks are polled.
        NoData = 6
    }
}
