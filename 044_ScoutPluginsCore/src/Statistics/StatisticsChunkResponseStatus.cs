namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Enqueued, Processing and InProgress are still running, and the other named states are final.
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
        Cancelled = 7,
        // The session was not found, or it has expired: polling stops.
        NotFound = 8,
        Expired = 9,
        // Still building, with a chunk that is read like a finished one.
        InProgress = 10,
        // The session is not in the server's cache: the track request ends with nothing.
        CacheMiss = 11
    }
}
