/*
 * Kinds of data a report is built from; Unknown is zero.
 */
namespace Scout.Plugins.Core.Reports
{
    public enum ReportDataSourceType : byte
    {
        Unknown = 0,
        RawData,
        ComputedData,
        Statistics,
        Timescan
    }
}
