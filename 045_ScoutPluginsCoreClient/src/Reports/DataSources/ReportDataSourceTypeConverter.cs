/*
 * Maps report data source kinds between the core enum and the client enum, in both directions, one
 * case at a time. From core to client, the four named values map one to one.
 */
using System;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Plugins.Core.Client.Reports.DataSources
{
    public static class ReportDataSourceTypeConverter
    {
        public static ClientReportDataSource Convert(Core.Reports.ReportDataSourceType coreType)
        {
            // No core value maps to RawDataFast, so converting from core never produces it.
            switch(coreType)
            {
                case Core.Reports.ReportDataSourceType.Unknown:
                    return ClientReportDataSource.Unknown;
                case Core.Reports.ReportDataSourceType.RawData:
                    return ClientReportDataSource.RawData;
				case Core.Reports.ReportDataSourceType.ComputedData:
					return ClientReportDataSource.ComputedData;
            	case Core.Reports.ReportDataSourceType.Statistics:
            		return ClientReportDataSource.Statistics;
                // A value outside the listed cases, such as an integer cast to the enum, falls
                // back to Unknown instead of throwing.
                default:
                    return ClientReportDataSource.Unknown;
            }
        }

        /// <summary>
        /// Not a round trip: RawDataFast collapses to RawData.
        /// </summary>
        public static Core.Reports.ReportDataSourceType Convert(ClientReportDataSource type)
        {
            switch(type)
            {
                case ClientReportDataSource.Unknown:
                    return Core.Reports.ReportDataSourceType.Unknown;
                case ClientReportDataSource.RawData:
                case ClientReportDataSource.RawDataFast:
                    return Core.Reports.ReportDataSourceType.RawData;
                case ClientReportDataSource.ComputedData:
                    return Core.Reports.ReportDataSourceType.ComputedData;
                case ClientReportDataSource.Statistics:
                    return Core.Reports.ReportDataSourceType.Statistics;
                default:
                    // Undefined client values likewise become Unknown.
                    return Core.Reports.ReportDataSourceType.Unknown;
            }
        }
    }
}
