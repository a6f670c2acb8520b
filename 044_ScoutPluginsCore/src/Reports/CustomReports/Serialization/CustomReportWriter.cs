/*
 * Writes custom reports and their settings into a SerializationStream in the exact order that
 * CustomReportReader reads them. A report is a version byte, then a nullable body holding a data
 * source version byte and the nullable data source. In that data source's statistics array, each
 * element is tagged with a Guid before the Rmp or Rmps sub-writer writes it. Settings are a
 * version byte, the Test string, and an array of per-statistic entries tagged the same way.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp.Serialization;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.CustomReports.Serialization
{
    public class CustomReportWriter :
        ICustomWriter<IReport>,
        ICustomWriter<IReportSettings>,
        ICustomWriter<CustomReport>,
        ICustomWriter<CustomReportSettings>
    {
        /// <summary>
        /// Version bytes written ahead of each body. The reader accepts report version 1 or 2, data
        /// source version 1 or 2 inside a version 1 report, and settings version 1 only, so any
        /// change needs a matching reader branch.
        /// </summary>
        readonly byte ReportVersion = 1;
        readonly byte ReportDataSourceVersion = 2;
        readonly byte ReportSettingsVersion = 1;

        readonly CustomRmpReportSerialization _customRmpReportSerialization = new CustomRmpReportSerialization();
        readonly CustomRmpsReportSerialization _customRmpsReportSerialization = new CustomRmpsReportSerialization();

        /// <summary>
        /// An IReport that is not a CustomReport becomes null through the as cast, so it is written
        /// the same way as a null report.
        /// </summary>
        public void Write(SerializationStream stream, IReport data)
        {
            stream.Write(ReportVersion);
            stream.WriteNullableClass(data as CustomReport, WriteCustomReport);
        }

        public void Write(SerializationStream stream, CustomReport data)
        {
            stream.Write(ReportVersion);
            stream.WriteNullableClass(data, WriteCustomReport);
        }
        
        void WriteCustomReport(SerializationStream stream, CustomReport data)
        {
            stream.Write(ReportDataSourceVersion);
            stream.WriteNullableClass(data.DataSource, WriteCustomReportDataSource);
        }

        /// <summary>
        /// The order must match ReadCustomReportDataSourceV2: creation time, begin, end, target
        /// type, then the statistics array.
        /// </summary>
        void WriteCustomReportDataSource(SerializationStream stream, CustomReportDataSource data)
        {
            stream.Write(data.CreatedDateUtc);
            stream.Write(data.Begin);
            stream.Write(data.End);
            stream.Write(data.TargetType);
            stream.WriteNullableArray(data.StatisticsData, WriteStatisticsData);
        }

        /// <summary>
        /// The Guid is written before the sub-writer so the reader can pick the matching
        /// sub-reader. A statistic of any other type writes nothing for its element.
        /// </summary>
        void WriteStatisticsData(SerializationStream stream, ICustomReportStatistics data)
        {
            if (data is CustomRmpReportStatistics)
            {
                stream.Write(CoreStatisticsId.MovementAndParkings);
                _customRmpReportSerialization.GetReportWriter().Write(stream, data);
            }
            else if (data is CustomRmpsReportStatistics)
            {
                stream.Write(CoreStatisticsId.MovementAndParkingsSummary);
                _customRmpsReportSerialization.GetReportWriter().Write(stream, data);
            }

        }

        /// <summary>
        /// As with reports, settings that are not CustomReportSettings become null through the as
        /// cast.
        /// </summary>
        public void Write(SerializationStream stream, IReportSettings data)
        {
            stream.Write(ReportSettingsVersion);
            stream.WriteNullableClass(data as CustomReportSettings, WriteCustomReportSettings);
        }

        public void Write(SerializationStream stream, CustomReportSettings data)
        {
            stream.Write(ReportSettingsVersion);
            stream.WriteNullableClass(data, WriteCustomReportSettings);
        }

        void WriteCustomReportSettings(SerializationStream stream, CustomReportSettings data)
        {
            stream.Write(data.Test);
            stream.WriteNullableArray(data.Settings, WriteSettings);
        }


        /// <summary>
        /// MoveParkingSettingsDto writes only its Guid. The summary dto adds IsShiftsConsidered,
        /// ShiftBeginTime and ShiftEndTime, in the order that ReadSettings reads them.
        /// </summary>
        void WriteSettings(SerializationStream stream, ICustomReportSettings data)
        {

            if (data is MoveParkingSettingsDto)
            {
                stream.Write(CoreStatisticsId.MovementAndParkings);
            }
            else if (data is MovementAndParkingsSummarySettingsDto)
            {
                stream.Write(CoreStatisticsId.MovementAndParkingsSummary);
                var settings = data as MovementAndParkingsSummarySettingsDto;
                stream.Write(settings.IsShiftsConsidered);
                stream.Write(settings.ShiftBeginTime);
                stream.Write(settings.ShiftEndTime);
            }
        }
    }
}
