/*
 * Turns a byte stream back into custom reports and their settings, mirroring CustomReportWriter
 * read for write. Each public Read begins with a version byte and then hands the nullable body to
 * a version-specific helper. The report path runs from report to data source to an array of
 * statistics. Each statistic is chosen by a leading Guid and handed to the Rmp or Rmps serializer.
 * Settings follow a parallel path: a string, then an array of per-statistic settings keyed by the
 * same Guids. The order of reads must match the writer's order of writes exactly.
 */
using System.Runtime.Serialization;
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
    public class CustomReportReader :
        ICustomReader<IReport>,
        ICustomReader<IReportSettings>,
        ICustomReader<CustomReport>,
        ICustomReader<CustomReportSettings>
    {
        /// <summary>
        /// Sub-serializers for the two statistic kinds; ReadStatisticsV2 passes each element's
        /// body, after its Guid, to one of them.
        /// </summary>
        readonly CustomRmpReportSerialization _customRmpReportSerialization = new CustomRmpReportSerialization();
        readonly CustomRmpsReportSerialization _customRmpsReportSerialization = new CustomRmpsReportSerialization();

        /// <summary>
        /// Accepts outer versions 1 and 2, and any other byte throws. CustomReportWriter emits 1,
        /// so what it writes goes through ReadCustomReportV1.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            if (version == 1)
                return stream.ReadNullableClass(ReadCustomReportV1);

            if (version == 2)
                return stream.ReadNullableClass(ReadCustomReportV2);

            throw new SerializationException("ICustomReader<CustomReport>.Read");
        }

        /// <summary>
        /// Same dispatch as the IReport reader, but typed as CustomReport.
        /// </summary>
        CustomReport ICustomReader<CustomReport>.Read(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            if (version == 1)
                return stream.ReadNullableClass(ReadCustomReportV1);

            if (version == 2)
                return stream.ReadNullableClass(ReadCustomReportV2);

            throw new SerializationException("ICustomReader<CustomReport>.Read");
        }

        /// <summary>
        /// A version 1 body carries a second byte that picks the data source layout: 1 has no
        /// statistics and 2 adds them. Example: the writer emits 1, the body, then 2, so this reads
        /// the 2 and calls ReadCustomReportDataSourceV2. Any other inner byte yields a report whose
        /// DataSource is null.
        /// </summary>
        CustomReport ReadCustomReportV1(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            CustomReportDataSource dataSource = null;

            if (version == 1)
                dataSource = stream.ReadNullableClass(ReadCustomReportDataSourceV1);
            else if (version == 2)
                dataSource = stream.ReadNullableClass(ReadCustomReportDataSourceV2);

            return new CustomReport
            {
                DataSource = dataSource
            };
        }

        /// <summary>
        /// A version 2 body has no inner version byte and always uses the V2 data source layout.
        /// </summary>
        CustomReport ReadCustomReportV2(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadCustomReportDataSourceV2);

            return new CustomReport
            {
                DataSource = dataSource
            };
        }

        /// <summary>
        /// Fields are read in the writer's order: creation time, begin, end, target type.
        /// StatisticsData is left unset in this layout.
        /// </summary>
        CustomReportDataSource ReadCustomReportDataSourceV1(DeserializationStream stream)
        {
            var createdDateUtc = stream.ReadDateTime();
            var begin = stream.ReadDateTime();
            var end = stream.ReadDateTime();
            var targetType = stream.ReadString();

            return new CustomReportDataSource
            {
                CreatedDateUtc = createdDateUtc,
                Begin = begin,
                End = end,
                TargetType = targetType
            };
        }

        CustomReportDataSource ReadCustomReportDataSourceV2(DeserializationStream stream)
        {
            var createdDateUtc = stream.ReadDateTime();
            var begin = stream.ReadDateTime();
            var end = stream.ReadDateTime();
            var targetType = stream.ReadString();
            // Statistics follow the four header fields, and each element reads its own type Guid
            // first.
            var statisticsData = stream.ReadNullableArray(ReadStatisticsV2);

            return new CustomReportDataSource
            {
                CreatedDateUtc = createdDateUtc,
                Begin = begin,
                End = end,
                TargetType = targetType,
                StatisticsData = statisticsData
            };
        }

        /// <summary>
        /// The Guid picks which sub-reader parses the rest of the element; these are the Guids that
        /// CustomReportWriter.WriteStatisticsData emits. An unrecognized Guid gives a null element.
        /// </summary>
        ICustomReportStatistics ReadStatisticsV2(DeserializationStream stream)
        {
            var statisticTypeId = stream.ReadGuid();

            if (statisticTypeId == CoreStatisticsId.MovementAndParkings)
            {
                return _customRmpReportSerialization.GetReportReader().Read(stream);
            }
            else if (statisticTypeId == CoreStatisticsId.MovementAndParkingsSummary)
            {
                return _customRmpsReportSerialization.GetReportReader().Read(stream);
            }

            return null;
        }

        /// <summary>
        /// Only settings version 1 is known, and other bytes throw.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            if (version == 1)
                return stream.ReadNullableClass(ReadCustomReportSettingsV1);

            throw new SerializationException("ICustomReader<CustomReportSettings>.Read");
        }

        CustomReportSettings ICustomReader<CustomReportSettings>.Read(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            if (version == 1)
                return stream.ReadNullableClass(ReadCustomReportSettingsV1);

            throw new SerializationException("ICustomReader<CustomReportSettings>.Read");
        }

        /// <summary>
        /// Test is read before the settings array because the writer emits it first; the array then
        /// becomes the constructor argument.
        /// </summary>
        CustomReportSettings ReadCustomReportSettingsV1(DeserializationStream stream)
        {
            var test = stream.ReadString();

            return new CustomReportSettings(stream.ReadNullableArray(ReadSettings)) {Test = test};
        }

        /// <summary>
        /// Movement-and-parkings settings carry nothing after their Guid, so a new empty dto is
        /// returned. Summary settings read a bool and two TimeSpans in initializer order, which
        /// matches WriteSettings. Unknown Guids return null.
        /// </summary>
        ICustomReportSettings ReadSettings(DeserializationStream stream)
        {
            var statisticTypeId = stream.ReadGuid();

            if (statisticTypeId == CoreStatisticsId.MovementAndParkings)
            {
                return new MoveParkingSettingsDto();
            }
            else if (statisticTypeId == CoreStatisticsId.MovementAndParkingsSummary)
            {

                return new MovementAndParkingsSummarySettingsDto
                {
                    IsShiftsConsidered = stream.ReadBoolean(),
                    ShiftBeginTime = stream.ReadTimeSpan(),
                    ShiftEndTime = stream.ReadTimeSpan()
                };
            }

            return null;
        }
    }
}
