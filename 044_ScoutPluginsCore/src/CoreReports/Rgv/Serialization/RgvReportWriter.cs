/*
 * Writes an RGV report and its settings to a SerializationStream in the layout RgvReportReader
 * expects. Each entry point wraps the object with WriteNullableClass, writes a version number,
 * then writes members in a fixed order through the data source, unit reports, days, visits and
 * summaries. Every null array inside the report is written as an empty array, so a round trip
 * turns null arrays into empty ones.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rgv.Serialization
{
    /// <summary>
    /// Implements each writer interface for both the concrete and the interface type, so
    /// RgvReportSerializer can return this one object for reports and settings.
    /// </summary>
    public class RgvReportWriter : ICustomWriter<RgvReport>, ICustomWriter<IReport>, ICustomWriter<RgvReportSettings>,
        ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// These version numbers precede each settings record and report record. The reader accepts
        /// only 1 for each, so changing either value needs a matching read branch.
        /// </summary>
        public static readonly int SettingsVersion = 1;
        public static readonly int ReportVersion = 1;

        /// <summary>
        /// Created once and reused for every header and column set written.
        /// </summary>
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();

        public void Write(SerializationStream stream, RgvReport data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        /// <summary>
        /// The version is written before the nullable data source, so a report with no DataSource
        /// still records its version.
        /// </summary>
        private void WriteReport(SerializationStream stream, RgvReport data)
        {
            stream.Write(ReportVersion);
            stream.WriteNullableClass(data.DataSource, WriteReportDataSource);
        }

        /// <summary>
        /// A report of any other IReport type reaches WriteNullableClass as null through the as
        /// cast.
        /// </summary>
        public void Write(SerializationStream stream, IReport data)
        {
            stream.WriteNullableClass(data as RgvReport, WriteReport);
        }

        /// <summary>
        /// Settings of another type likewise reach WriteNullableClass as null.
        /// </summary>
        public void Write(SerializationStream stream, IReportSettings settings)
        {
            stream.WriteNullableClass(settings as RgvReportSettings, WriteReportSettings);
        }

        public void Write(SerializationStream stream, RgvReportSettings settings)
        {
            stream.WriteNullableClass(settings, WriteReportSettings);
        }

        private void WriteReportSettings(SerializationStream stream, RgvReportSettings settings)
        {
            // After the version, the order must match ReadReportSettingsV1: filter flag, both
            // grouping flags, minimum gap, two display flags, zone array.
            stream.Write(SettingsVersion);
            stream.Write(settings.FilterZonesWithoutStops);
            stream.Write(settings.IsUnitsGroupedReportEnabled);
            stream.Write(settings.IsZonesGroupedReportEnabled);
            stream.Write(settings.MinTimeBetweenSameGeoZoneVisit);
            stream.Write(settings.ShowNotVisitedZonesList);
            stream.Write(settings.ShowSummaryOnly);
            // GeoZones uses WriteArray with no empty-array substitution; the reader pairs it with
            // ReadArray.
            stream.WriteArray(settings.GeoZones, WriteZoneSettings);
        }

        private static void WriteZoneSettings(SerializationStream stream, RgvReportSettingsGeozone settings)
        {
            stream.Write(settings.GeoZoneId);
            stream.Write(settings.MinVisitTime);
        }

        /// <summary>
        /// Writes header and columns first, then four flags (units-grouped, zones-grouped,
        /// not-visited list, summary-only), then unit reports and the zone report.
        /// </summary>
        private void WriteReportDataSource(SerializationStream stream, RgvReportDataSource report)
        {
            WriteReportHeader(stream, report.Header);
            WriteReportColumns(stream, report.ReportColumns);
            stream.Write(report.IsUnitsGroupedReportVisible);
            stream.Write(report.IsZonesGroupedReportVisible);
            stream.Write(report.ShowNotVisitedZoneList);
            stream.Write(report.ShowSummaryOnly);
            // A null UnitReports is written as an empty array, while ZonesReport on the next line
            // can still be written as null.
            stream.WriteNullableArray(report.UnitReports ?? new RgvReportUnit[0], WriteUnitReport);
            stream.WriteNullableClass(report.ZonesReport, WriteZonesReport);
        }

        private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        }

        /// <summary>
        /// Writes days, summary and id, with UnitName last, as ReadUnitReportV1 reads them.
        /// </summary>
        private static void WriteUnitReport(SerializationStream stream, RgvReportUnit report)
        {
            stream.WriteNullableArray(report.DaysVisits ?? new RgvReportDay[0], WriteDayVisits);
            stream.WriteNullableClass(report.Summary, WriteUnitSummary);
            stream.Write(report.UnitId);
            stream.Write(report.UnitName);
        }

        /// <summary>
        /// Used for both per-unit and zone-grouped days, so a layout change affects both parts.
        /// </summary>
        private static void WriteDayVisits(SerializationStream stream, RgvReportDay dayVisits)
        {
            stream.Write(dayVisits.Day);
            stream.Write(dayVisits.DayText);
            stream.Write(dayVisits.IsWeekend);
            stream.WriteNullableArray(dayVisits.Visits ?? new RgvReportVisit[0], WriteVisit);
        }

        /// <summary>
        /// The reader repeats these fourteen values in this exact order, so a new member must take
        /// the same position in both classes.
        /// </summary>
        private static void WriteVisit(SerializationStream stream, RgvReportVisit visit)
        {
            stream.Write(visit.Duration);
            stream.Write(visit.EntryDateTime);
            stream.Write(visit.EntryTime);
            stream.Write(visit.ExitDateTime);
            stream.Write(visit.ExitTime);
            stream.Write(visit.MileageAfterLastVisit);
            stream.Write(visit.MileageAfterLastZone);
            stream.Write(visit.MileageInZone);
            stream.Write(visit.NumberOfVisit);
            stream.Write(visit.TrackBeginDateTime);
            stream.Write(visit.TimeAfterLastZone);
            stream.Write(visit.UnitName);
            stream.Write(visit.UnitId);
            stream.Write(visit.ZoneName);
        }

        /// <summary>
        /// Writes the item array first, then five strings, then the visited-zone count before the
        /// total visit count.
        /// </summary>
        private static void WriteUnitSummary(SerializationStream stream, RgvReportUnitSummary summary)
        {
            stream.WriteNullableArray(summary.GeoZonesSummaries ?? new RgvReportSummaryItem[0], WriteGeoZoneSummary);
            stream.Write(summary.NotVisitedZonesText);
            stream.Write(summary.OverallTime);
            stream.Write(summary.TimeInZones);
            stream.Write(summary.TimeOutOfZones);
            stream.Write(summary.TotalMileage);
            stream.Write(summary.TotalVisitedZonesCount);
            stream.Write(summary.TotalVisitsCount);
        }

        private static void WriteGeoZoneSummary(SerializationStream stream, RgvReportSummaryItem summary)
        {
            stream.Write(summary.FirstEntryTime);
            stream.Write(summary.LastExitTime);
            stream.Write(summary.MileageInZone);
            stream.Write(summary.MileageOutOfZone);
            stream.Write(summary.TimeInZone);
            stream.Write(summary.TimeOutOfZone);
            stream.Write(summary.UnitName);
            stream.Write(summary.UnitId);
            stream.Write(summary.VisitsCount);
            stream.Write(summary.ZoneName);
        }

        /// <summary>
        /// Both arrays fall back to empty when null, and NotVisitedGeoZonesText sits between them.
        /// </summary>
        private static void WriteZonesReport(SerializationStream stream, RgvReportGeozones report)
        {
            stream.WriteNullableArray(report.DaysVisits ?? new RgvReportDay[0], WriteDayVisits);
            stream.Write(report.NotVisitedGeoZonesText);
            stream.WriteNullableArray(report.TotalSummaries ?? new RgvReportGeozoneSummary[0],
                WriteGeoZoneVisitsSummary);
        }

        private static void WriteGeoZoneVisitsSummary(SerializationStream stream, RgvReportGeozoneSummary summary)
        {
            // FirstEntryTime precedes the nested item array, and the visit count comes last.
            stream.Write(summary.FirstEntryTime);
            stream.WriteNullableArray(summary.GeoZoneVisitsSummaries ?? new RgvReportSummaryItem[0], WriteGeoZoneSummary);
            stream.Write(summary.LastExitTime);
            stream.Write(summary.MileageInZone);
            stream.Write(summary.MileageOutOfZone);
            stream.Write(summary.TimeInZone);
            stream.Write(summary.TimeOutOfZone);
            stream.Write(summary.TotalVisitsCount);
        }
    }
}
