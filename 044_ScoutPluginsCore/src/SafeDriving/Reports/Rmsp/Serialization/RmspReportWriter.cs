/*
 * Serializes RMSP reports and their settings into a SerializationStream as a fixed sequence of
 * fields. Each public Write accepts either the concrete type or the general interface. The
 * interface versions cast with as, so an object of another type is written as null. A report is
 * stored as its nullable data source, which starts with ReportVersion and then holds the header,
 * columns, target rows with nested speed-profile rows and object lists, tooltips and titles.
 * Settings start with SettingsVersion. The field order is the stored format, so moving, adding or
 * removing a write changes what a reader gets.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp.Serialization
{
    public class RmspReportWriter : ICustomWriter<RmspReport>, ICustomWriter<IReport>, ICustomWriter<RmspReportSettings>, ICustomWriter<Scout.Plugins.Core.Reports.Settings.IReportSettings>
    {
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

        /// <summary>
        /// Version number that opens every settings block written by WriteSettings.
        /// </summary>
        public const int SettingsVersion = 4;
        /// <summary>
        /// Version number that opens every report data source block; RmspReportSerializer asserts
        /// it equals the reader's highest supported version.
        /// </summary>
        public const int ReportVersion = 5;

        #region Implementation of ICustomWriter<in RmspReport>

        public void Write(SerializationStream stream, RmspReport data)
        {
            // The report goes to WriteNullableClass, with WriteReport supplied as the writer for
            // its contents.
            stream.WriteNullableClass(data, WriteReport);
        }

        #endregion

        #region Implementation of ICustomWriter<in IReport>

        public void Write(SerializationStream stream, IReport data)
        {
            // The as cast turns any IReport that is not an RmspReport into null, so such a report
            // is written the same way as a null one.
            stream.WriteNullableClass((data as RmspReport), WriteReport);
        }

        #endregion

        #region Implementation of ICustomWriter<in RmspReportSettings>

        public void Write(SerializationStream stream, RmspReportSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }

        #endregion

        /// <summary>
        /// Explicit implementation, reachable only through the ICustomWriter of IReportSettings. As
        /// in the report case, settings of another type become null through the as cast.
        /// </summary>
        void ICustomWriter<Scout.Plugins.Core.Reports.Settings.IReportSettings>.Write(SerializationStream stream, Scout.Plugins.Core.Reports.Settings.IReportSettings data)
        {
            stream.WriteNullableClass((data as RmspReportSettings), WriteSettings);
        }

        private void WriteReport(SerializationStream stream, RmspReport report)
        {
            // Only the report's DataSource is stored; nothing else on the report is part of this
            // format.
            stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
        }

        private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            // The header is written by its own writer through CustomSerializer, so its layout is
            // defined there and not in this class.
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        } 

        private void WriteReportDataSource(SerializationStream stream, RmspReportDataSource reportDataSource)
        {
            // The version goes first, ahead of every other data source field, so it can be read
            // before any of them.
            stream.Write(ReportVersion);
            WriteReportHeader(stream, reportDataSource.Header);
            WriteReportColumns(stream, reportDataSource.ReportColumns);

            stream.Write(reportDataSource.TargetTitleColumnHeader);
            // Each target row is written by WriteUnitDriverReport, after the single column header
            // string.
            stream.WriteNullableArray(reportDataSource.UnitDriverReports, WriteUnitDriverReport); 
            // The target type, the aggregated objects type and the two id collections follow the
            // rows in exactly this order.
            stream.Write(reportDataSource.TargetType);
            stream.Write(reportDataSource.AggregatedObjectsType);
            stream.Write(reportDataSource.TargetIds);
            stream.Write(reportDataSource.AllAggregatedObjectsIds);

            // Six tooltip strings, each in a fixed slot. Swapping two of these writes would still
            // give a stream of the same shape, but the texts would land in the wrong fields.
            stream.Write(reportDataSource.TargetHeaderTooltip);
            stream.Write(reportDataSource.TargetCellTooltip);
            stream.Write(reportDataSource.AggregatedObjectsHeaderTooltip);
            stream.Write(reportDataSource.AggregatedObjectsCellTooltip);
            stream.Write(reportDataSource.DefiancesHeaderTooltip);
            stream.Write(reportDataSource.DefiancesCellTooltip);

            // Titles are written with no null marker, and WriteTitles reads their properties
            // directly, so a null Titles throws a NullReferenceException here.
            WriteTitles(stream, reportDataSource.Titles);
        }

        /// <summary>
        /// Writes one target row: its id, title, state number and aggregated object ids, then its
        /// nested speed-profile rows.
        /// </summary>
        private static void WriteUnitDriverReport(SerializationStream stream, RmspReportTarget report)
        {
            stream.Write(report.TargetId);
            stream.Write(report.TargetTitle);
            stream.Write(report.StateNumber);
            stream.Write(report.AggregatedObjectsIds);
            stream.WriteNullableArray(report.SpeedProfileReports, WriteSpeedProfileReport);
        }

        /// <summary>
        /// Writes one speed-profile row in this order: the name and measured values, then the
        /// quality texts, then the numeric quality marks, then the total flag, the object list, the
        /// comment and the movement duration.
        /// </summary>
        private static void WriteSpeedProfileReport(SerializationStream stream, RmspReportProfile report)
        {
            stream.Write(report.ProfileName);
            stream.Write(report.Distance);
            stream.Write(report.MaxSpeed);
            stream.Write(report.AllowedSpeedOverdrafts);
            stream.Write(report.AllowedSpeedOverdraftsTotalTime);
            stream.Write(report.AllowedSpeedOverdraftsPercents);
            stream.Write(report.AllowedSpeedOverdraftsTimes);
            stream.Write(report.CriticalSpeedOverdrafts);
            stream.Write(report.CriticalSpeedOverdraftsTotalTime);
            stream.Write(report.CriticalSpeedOverdraftsPercents);
            stream.Write(report.CriticalSpeedOverdraftsTimes);
            stream.Write(report.TimeWithoutBeamsPercentage);
            stream.Write(report.TimeWithoutSeatBeltPercentage);
            stream.Write(report.AccelerationsPer100Km);
            stream.Write(report.BrakingsPer100Km);
            stream.Write(report.RotationsLeftPer100Km);
            stream.Write(report.RotationsRightPer100Km);
            stream.Write(report.HighEngineSpeedPerHour);
            stream.Write(report.SpeedQuality);
            stream.Write(report.AccelerationsQuality);
            stream.Write(report.BrakingQuality);
            stream.Write(report.EngineSpeedQuality);
            stream.Write(report.BeamsQuality);
            stream.Write(report.SeatBeltQuality);
            stream.Write(report.DrivingSafetyQuality);
            stream.Write(report.RotationsLeftQuality);
            stream.Write(report.RotationsRightQuality);
            stream.Write(report.SpeedRegimeQualityMark);
            stream.Write(report.EngineRevolutionsQualityMark);
            stream.Write(report.AccelerationsQualityMark);
            stream.Write(report.BrakingsQualityMark);
            stream.Write(report.SeatBeltQualityMark);
            stream.Write(report.BeamsQualityMark);
            stream.Write(report.DrivingSafetyMark);
            stream.Write(report.RotationsLeftQualityMark);
            stream.Write(report.RotationsRightQualityMark);
            stream.Write(report.IsTotal);
            // WriteArray is used here, not WriteNullableArray as for the rows above; each element
            // is written by WriteObject.
            stream.WriteArray(report.AggregatedObjects, WriteObject);
            stream.Write(report.MarkAnalysisComment);
            stream.Write(report.MovementDuration);

        } 

        /// <summary>
        /// The titles are written in a fixed sequence that starts with Footer_Support, before
        /// Report_Title. A reader has to take the strings back in exactly this order.
        /// </summary>
        private static void WriteTitles(SerializationStream stream, RmspReportTitles titles)
        {
            stream.Write(titles.Footer_Support);
            stream.Write(titles.Report_Title);
            stream.Write(titles.MainReportData_Period);
            stream.Write(titles.MainReportData_User);
            stream.Write(titles.MainReportData_Period_From);
            stream.Write(titles.MainReportData_Period_To);
            stream.Write(titles.Header_StateNumberHeader);
            stream.Write(titles.Header_UnitInfoSuperHeader);
            stream.Write(titles.Header_UnitTypeHeader);
            stream.Write(titles.Header_UnitOwnerHeader);
            stream.Write(titles.Header_UnitDescriptionHeader);
            stream.Write(titles.Header_DefiancePlaceHeader);
            stream.Write(titles.Header_MovingParametersSuperHeader);
            stream.Write(titles.Header_DistanceHeader);
            stream.Write(titles.Header_MaxSpeedHeader);
            stream.Write(titles.Header_DefiancesStatisticsSuperHeader);
            stream.Write(titles.Header_AllowedSpeedOverdraftHeader);
            stream.Write(titles.Header_AllowedSpeedOverdraftTotalTimeHeader);
            stream.Write(titles.Header_AllowedSpeedOverdraftPercentsHeader);
            stream.Write(titles.Header_AllowedSpeedOverdraftTimesHeader);
            stream.Write(titles.Header_CriticalSpeedOverdraftHeader);
            stream.Write(titles.Header_CriticalSpeedOverdraftTotalTimeHeader);
            stream.Write(titles.Header_CriticalSpeedOverdraftPercentsHeader);
            stream.Write(titles.Header_CriticalSpeedOverdraftTimesHeader);
            stream.Write(titles.Header_SeatBeltHeader);
            stream.Write(titles.Header_BeamsHeader);
            stream.Write(titles.Header_BrackingsHeader);
            stream.Write(titles.Header_AccelerationsHeader);
            stream.Write(titles.Header_EngineRevolutionsHeader);
            stream.Write(titles.Header_DrivingQualitySuperHeader);
            stream.Write(titles.Header_SpeedRegimeQualityHeader);
            stream.Write(titles.Header_SeatBeltQualityHeader);
            stream.Write(titles.Header_BeamsQualityHeader);
            stream.Write(titles.Header_BrakingsQualityHeader);
            stream.Write(titles.Header_AccelerationsQualityHeader);
            stream.Write(titles.Header_EngineRevolutionsQualityHeader);
            stream.Write(titles.Header_DrivingQualityEvaluationHeader);
            stream.Write(titles.Header_RotationsLeftHeader);
            stream.Write(titles.Header_RotationsLeftQualityHeader);
            stream.Write(titles.Header_RotationsRightHeader);
            stream.Write(titles.Header_RotationsRightQualityHeader);
            stream.Write(titles.Header_ColumnDriversHeader);
            stream.Write(titles.Header_ColumnUnitsHeader);
            stream.Write(titles.Header_ColumnCommentHeader);
            stream.Write(titles.Header_ColumnSatateNumberHeader);
            stream.Write(titles.Header_MovementDurationHeader);
        }

        /// <summary>
        /// Writes one aggregated object: the name, state number, description, owner and unit type
        /// strings, then the driver flag, and the object id last.
        /// </summary>
        private static void WriteObject(SerializationStream stream, RmspReportObject obj)
        {
            stream.Write(obj.ObjectName);
            stream.Write(obj.ObjectStateNumber);
            stream.Write(obj.Description);
            stream.Write(obj.Owner);
            stream.Write(obj.UnitType);
            stream.Write(obj.IsDriver);
            stream.Write(obj.ObjectId);
        }

        /// <summary>
        /// Settings carry their own version, separate from ReportVersion, so the settings and
        /// report layouts are versioned independently.
        /// </summary>
        private static void WriteSettings(SerializationStream stream, RmspReportSettings settings)
        {
            stream.Write(SettingsVersion);
            // ReportProfileId is nullable, so it goes through WriteNullable, with stream.Write
            // supplied to write the value.
            stream.WriteNullable(settings.ReportProfileId, stream.Write);
            stream.Write(settings.DrivingSafetyProfileId);
            // The speed profile ids are written as an array through WriteArray, with stream.Write
            // supplied for each id.
            stream.WriteArray(settings.SpeedProfilesIds, stream.Write);
            stream.Write(settings.UseExclusionPeriods);
            // ShowSpeedProfilesStatistics is the last settings field, so the settings block ends
            // with it.
            stream.Write(settings.ShowSpeedProfilesStatistics);
        }
    }
}
