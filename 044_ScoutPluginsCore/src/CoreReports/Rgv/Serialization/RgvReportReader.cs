/*
 * Reads an RGV report and its settings from a DeserializationStream, mirroring RgvReportWriter
 * field for field. Each entry point goes through ReadNullableClass, reads a version number and
 * dispatches to a V1 routine. The report path reads header and columns through reader instances
 * held in fields, then flags, unit reports and the zone report, descending into days, visits and
 * summaries. Values are positional, so every read order must match the writer exactly.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rgv.Serialization
{
    /// <summary>
    /// Implements each reader interface for both the concrete and the interface type, so
    /// RgvReportSerializer can hand out this one object for reports and settings.
    /// </summary>
    public class RgvReportReader : ICustomReader<RgvReport>, ICustomReader<IReport>, ICustomReader<RgvReportSettings>,
        ICustomReader<IReportSettings>
    {
        /// <summary>
        /// Created once per reader and reused for every header and column set it reads.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

        public RgvReport Read(DeserializationStream stream)
        {
            // Pairs with WriteNullableClass in RgvReportWriter, which wraps every report.
            return stream.ReadNullableClass(ReadReport);
        }

        private RgvReport ReadReport(DeserializationStream stream)
        {
            // The version comes first in each report record. Only 1 is accepted, matching
            // RgvReportWriter.ReportVersion.
            var version = stream.ReadInt32();
            if (version == 1)
            {
                return ReadReportV1(stream);
            }
            // Any other version fails instead of guessing a layout, so raising ReportVersion in
            // the writer needs a matching branch here.
            throw new System.Runtime.Serialization.SerializationException();
        }

        /// <summary>
        /// The data source is itself nullable, so a report written with a null DataSource reads
        /// back with a null DataSource.
        /// </summary>
        private RgvReport ReadReportV1(DeserializationStream stream)
        {
            return new RgvReport(
                stream.ReadNullableClass(ReadReportDataSourceV1));
        }

        /// <summary>
        /// Both settings entry points share ReadReportSettings, so the typed and interface paths
        /// read the same format.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportSettings);
        }

        RgvReportSettings ICustomReader<RgvReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportSettings);
        }

        /// <summary>
        /// Forwards to the public Read, so the IReport and RgvReport paths read the same format.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        private static RgvReportSettings ReadReportSettings(DeserializationStream stream)
        {
            var version = stream.ReadInt32();
            if (version == 1)
            {
                return ReadReportSettingsV1(stream);
            }
            // Settings versions follow the same rule: anything but 1 throws
            // SerializationException.
            throw new System.Runtime.Serialization.SerializationException();
        }

        private static RgvReportSettings ReadReportSettingsV1(DeserializationStream stream)
        {
            // Object initializer members run in textual order, so these lines define the stream
            // order: the filter flag, both grouping flags, the minimum gap, the two display flags,
            // then the zone array. This matches WriteReportSettings, and reordering the lines
            // changes the format.
            return new RgvReportSettings
            {
                FilterZonesWithoutStops = stream.ReadBoolean(),
                IsUnitsGroupedReportEnabled = stream.ReadBoolean(),
                IsZonesGroupedReportEnabled = stream.ReadBoolean(),
                MinTimeBetweenSameGeoZoneVisit = stream.ReadTimeSpan(),
                ShowNotVisitedZonesList = stream.ReadBoolean(),
                ShowSummaryOnly = stream.ReadBoolean(),
                GeoZones = stream.ReadArray(ReadZoneSettingsV1)
            };
        }

        /// <summary>
        /// Each zone entry is its id followed by its minimum visit time.
        /// </summary>
        private static RgvReportSettingsGeozone ReadZoneSettingsV1(DeserializationStream stream)
        {
            return new RgvReportSettingsGeozone
            {
                GeoZoneId = stream.ReadInt32(),
                MinVisitTime = stream.ReadTimeSpan()
            };
        }

        private RgvReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
        {
            // Header and columns come first in the stream, so they are read before the flags and
            // arrays in the initializer.
            var header = ReadReportHeaderV1(stream);
            var columns = ReadReportColumnsV1(stream);
            return new RgvReportDataSource
            {
                Header = header,
                ReportColumns = columns,
                IsUnitsGroupedReportVisible = stream.ReadBoolean(),
                IsZonesGroupedReportVisible = stream.ReadBoolean(),
                ShowNotVisitedZoneList = stream.ReadBoolean(),
                ShowSummaryOnly = stream.ReadBoolean(),
                UnitReports = stream.ReadNullableArray(ReadUnitReportV1),
                ZonesReport = stream.ReadNullableClass(ReadZonesReportV1)
            };
        }

        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Reads days, then the nullable summary, then id and name, the order WriteUnitReport uses.
        /// </summary>
        private static RgvReportUnit ReadUnitReportV1(DeserializationStream stream)
        {
            return new RgvReportUnit
            {
                DaysVisits = stream.ReadNullableArray(ReadDayVisitsV1),
                Summary = stream.ReadNullableClass(ReadUnitSummaryV1),
                UnitId = stream.ReadInt32(),
                UnitName = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads date, display text, weekend flag, then visits. It also serves the zone-grouped
        /// report's days.
        /// </summary>
        private static RgvReportDay ReadDayVisitsV1(DeserializationStream stream)
        {
            return new RgvReportDay
            {
                Day = stream.ReadDateTime(),
                DayText = stream.ReadString(),
                IsWeekend = stream.ReadBoolean(),
                Visits = stream.ReadNullableArray(ReadVisitV1)
            };
        }

        private static RgvReportVisit ReadVisitV1(DeserializationStream stream)
        {
            // Fourteen values in WriteVisit's order. They are mostly alphabetical, except that
            // TrackBeginDateTime precedes TimeAfterLastZone and UnitName precedes UnitId; any
            // mismatch puts later values into the wrong fields.
            return new RgvReportVisit
            {
                Duration = stream.ReadString(),
                EntryDateTime = stream.ReadDateTime(),
                EntryTime = stream.ReadString(),
                ExitDateTime = stream.ReadDateTime(),
                ExitTime = stream.ReadString(),
                MileageAfterLastVisit = stream.ReadString(),
                MileageAfterLastZone = stream.ReadString(),
                MileageInZone = stream.ReadString(),
                NumberOfVisit = stream.ReadInt32(),
                TrackBeginDateTime = stream.ReadDateTime(),
                TimeAfterLastZone = stream.ReadString(),
                UnitName = stream.ReadString(),
                UnitId = stream.ReadInt32(),
                ZoneName = stream.ReadString()
            };
        }

        /// <summary>
        /// Per-zone items come first, then five strings, then the visited-zone count before the
        /// total visit count.
        /// </summary>
        private static RgvReportUnitSummary ReadUnitSummaryV1(DeserializationStream stream)
        {
            return new RgvReportUnitSummary
            {
                GeoZonesSummaries = stream.ReadNullableArray(ReadGeoZoneSummaryV1),
                NotVisitedZonesText = stream.ReadString(),
                OverallTime = stream.ReadString(),
                TimeInZones = stream.ReadString(),
                TimeOutOfZones = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalVisitedZonesCount = stream.ReadInt32(),
                TotalVisitsCount = stream.ReadInt32()
            };
        }

        /// <summary>
        /// Shared by unit summaries and zone totals; UnitName precedes UnitId here too.
        /// </summary>
        private static RgvReportSummaryItem ReadGeoZoneSummaryV1(DeserializationStream stream)
        {
            return new RgvReportSummaryItem
            {
                FirstEntryTime = stream.ReadString(),
                LastExitTime = stream.ReadString(),
                MileageInZone = stream.ReadString(),
                MileageOutOfZone = stream.ReadString(),
                TimeInZone = stream.ReadString(),
                TimeOutOfZone = stream.ReadString(),
                UnitName = stream.ReadString(),
                UnitId = stream.ReadInt32(),
                VisitsCount = stream.ReadInt32(),
                ZoneName = stream.ReadString()
            };
        }

        /// <summary>
        /// Reuses the day reader, so zone-grouped days share the per-unit day layout.
        /// </summary>
        private static RgvReportGeozones ReadZonesReportV1(DeserializationStream stream)
        {
            return new RgvReportGeozones
            {
                DaysVisits = stream.ReadNullableArray(ReadDayVisitsV1),
                NotVisitedGeoZonesText = stream.ReadString(),
                TotalSummaries = stream.ReadNullableArray(ReadGeoZoneVisitsSummaryV1)
            };
        }

        /// <summary>
        /// FirstEntryTime is read before the nested item array, mirroring
        /// WriteGeoZoneVisitsSummary.
        /// </summary>
        private static RgvReportGeozoneSummary ReadGeoZoneVisitsSummaryV1(DeserializationStream stream)
        {
            return new RgvReportGeozoneSummary
            {
                FirstEntryTime = stream.ReadString(),
                GeoZoneVisitsSummaries = stream.ReadNullableArray(ReadGeoZoneSummaryV1),
                LastExitTime = stream.ReadString(),
                MileageInZone = stream.ReadString(),
                MileageOutOfZone = stream.ReadString(),
                TimeInZone = stream.ReadString(),
                TimeOutOfZone = stream.ReadString(),
                TotalVisitsCount = stream.ReadInt32()
            };
        }
    }
}
