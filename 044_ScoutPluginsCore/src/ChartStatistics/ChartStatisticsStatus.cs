/*
 * Byte-sized status values for chart statistics; the default zero maps to Unknown.
 */
namespace Scout.Plugins.Core.ChartStatistics
{
    public enum ChartStatisticsStatus : byte
    {
        Unknown = 0,
        Enqueued = 1,
        InProcess = 2,
        Finished = 3,
        Failed = 4
    }
}
