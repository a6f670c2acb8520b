namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// No member uses the value 1. Enqueued and Processing are still running, and the other named
    /// states are final.
    /// </summary>
    public enum StatisticsChunkResponseStatus : byte
    {
        Unknown = 0,
        // The server has no such session (never started, or already dropped).
        None = 1,
        Enqueued = 2,
        Processing = 3,
        Finished = 4,
        PartialFinished = 5,
        Error = 6,
        Cancelled = 7
    }
}
