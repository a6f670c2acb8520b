/*
 * Byte codes for statistics task errors; QueueingError exists only here and the order differs from
 * the chunk codes, so Timeout is 5 here but 7 in StatisticsChunkErrorCode.
 */
namespace Scout.Plugins.Core.Statistics
{
    public enum StatisticsErrorCode : byte
    {
        Unknown = 0,
        CustomError = 1,
        BadRequest = 2,
        QueueingError = 3,
        ProcessingError = 4,
        Timeout = 5,
        NotFound = 6,
        NotAccessed = 7,
        NotLicensed = 8,
        NoData = 9,
        Canceled = 10,
        NoDataAccess = 11,
        TransportError = 12,
        DataOverflow = 13
    }
}
