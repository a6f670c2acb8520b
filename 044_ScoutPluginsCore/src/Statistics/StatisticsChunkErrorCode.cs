/*
 * Byte codes for why a statistics chunk failed, with Unknown as 0; they are not numbered like
 * StatisticsErrorCode, so NotFound is 3 here and 6 there.
 */
namespace Scout.Plugins.Core.Statistics
{
    public enum StatisticsChunkErrorCode : byte
    {
        Unknown = 0,
        CustomError = 1,
        BadRequest = 2,
        NotFound = 3,
        NotAccessed = 4,
        NotLicensed = 5,
        ProcessingError = 6,
        Timeout = 7,
        NoData = 8,
        Canceled = 9,
        NoDataAccess = 10,
        TransportError = 11,
        DataOverflow = 12
    }
}
