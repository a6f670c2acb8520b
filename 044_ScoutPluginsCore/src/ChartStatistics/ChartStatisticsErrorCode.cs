/*
 * Byte-sized error codes for chart statistics; Unknown is zero, so an unset value reads as
 * Unknown.
 */
namespace Scout.Plugins.Core.ChartStatistics
{
    public enum ChartStatisticsErrorCode : byte
    {
        Unknown = 0,
        Timeout = 1,
        NotLicensed = 2,
        ProcessingError = 3,
        NoData = 4,
        BadRequest = 5,
        InactiveArchiveFileError = 6
    }
}
