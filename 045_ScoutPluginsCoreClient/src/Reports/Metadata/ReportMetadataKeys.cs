/*
 * Property keys for report metadata; each is "report_" plus a name, and the metadata editor and
 * view share them.
 */
namespace Scout.Plugins.Core.Client.Reports.Metadata
{
    public static class ReportMetadataKeys
    {
        private const string Prefix = "report_";
        public static readonly string RawDataPerformanceMultiplier = Prefix + "raw_data_base_performance_multiplier";
        public static readonly string ComputedDataPerformanceMultiplier = Prefix + "computed_data_performance_multiplier";
    }
}
