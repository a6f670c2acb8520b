/*
 * Writes Rmps report statistics as a nullable wrapper holding an Int32 version of 1. A second
 * nullable wrapper around the driver name follows, which is the layout CustomRmpsReportReader
 * reads back. Objects given to the untyped overload that are not Rmps statistics become null
 * through the as cast.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps.Serialization
{
    public class CustomRmpsReportWriter : ICustomWriter<CustomRmpsReportStatistics>, ICustomWriter<ICustomReportStatistics>
    {
        public static readonly int ReportVersion = 1;
        public void Write(SerializationStream stream, CustomRmpsReportStatistics data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        public void Write(SerializationStream stream, ICustomReportStatistics data)
        {
            stream.WriteNullableClass(data as CustomRmpsReportStatistics, WriteReport);
        }

        private void WriteReport(SerializationStream stream, CustomRmpsReportStatistics report)
        {
            stream.Write(ReportVersion); //1 - report version.
            // The report is wrapped a second time to match the reader's inner ReadNullableClass,
            // and only DriverName goes inside.
            stream.WriteNullableClass(report, WriteReportData);
        }

        private void WriteReportData(SerializationStream stream, CustomRmpsReportStatistics report)
        {
            stream.Write(report.DriverName);
        }
    }
}
