/*
 * Reads Rmps report statistics written by CustomRmpsReportWriter. The layout is an outer nullable
 * wrapper, then a four-byte Int32 version that must be 1, then an inner nullable wrapper around
 * the driver name. Both reader interfaces share ReadReport.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps.Serialization
{
    public class CustomRmpsReportReader : ICustomReader<CustomRmpsReportStatistics>, ICustomReader<ICustomReportStatistics>
    {
        CustomRmpsReportStatistics ICustomReader<CustomRmpsReportStatistics>.Read(DeserializationStream stream)
        {
            var result = stream.ReadNullableClass<CustomRmpsReportStatistics>(ReadReport);
            return result;
        }

        ICustomReportStatistics ICustomReader<ICustomReportStatistics>.Read(DeserializationStream stream)
        {
            var result = stream.ReadNullableClass(ReadReport);
            return result;
        }

        private CustomRmpsReportStatistics ReadReport(DeserializationStream stream)
        {
            // The version is an Int32 here, not a byte as in the Rmp reader, because
            // CustomRmpsReportWriter.ReportVersion is an int. Any value other than 1 throws
            // SerializationException.
            if (stream.ReadInt32() == 1) //1 - report version.
            {
                return stream.ReadNullableClass(ReadReportV1);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }
        }

        private CustomRmpsReportStatistics ReadReportV1(DeserializationStream stream)
        {
            var driverName = stream.ReadString();
            // Only DriverName is restored, so Header and UnitsError stay null on every report read
            // here.
            return new CustomRmpsReportStatistics { DriverName = driverName };
        }
    }
}
