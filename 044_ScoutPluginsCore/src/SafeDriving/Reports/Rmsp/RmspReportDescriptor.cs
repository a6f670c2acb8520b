/*
 * Describes the driving-safety report type through IReportDescriptor: the targets it accepts, its
 * default settings template and columns, its name and description, and where it may run. The
 * report type id is passed in once at construction and stamped into both the default template and
 * the description, so one instance stands for one report type. Default columns are keyed by the
 * RmspReportDataSource name constants, which lets that class's visibility flags find them later.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    /// <summary>
    /// Holds no mutable state. Both fields are readonly and set at construction or declaration.
    /// </summary>
    public class RmspReportDescriptor : IReportDescriptor
    {
        private readonly Guid _reportTypeId;
        /// <summary>
        /// Units and drivers are both accepted, each with Many cardinality. The same collection
        /// instance is handed out on every call to GetReportTargetInfo.
        /// </summary>
        private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(new[] {
            new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many),
            new ReportTargetInfo(ReportTargetType.Driver, ReportTargetCardinality.Many)
        });

        public RmspReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public Guid GetExtensionId() {
            // Comes from MovingSafetyScoutId rather than the constructor argument, so every
            // instance reports the same extension id regardless of its report type id.
            return MovingSafetyScoutId.ExtensionId.Id;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return _reportTargetInfos;
        }

        /// <summary>
        /// Builds a new template on each call. The Id is a fixed constant, so repeated calls give
        /// equal ids but separate settings and column objects, and changing one returned template's
        /// columns does not touch the next.
        /// </summary>
        public ReportSettingsTemplate GetReportDefaultTemplate() {
            return new ReportSettingsTemplate() {
                Id = new Guid("E794C88D-D9D8-4D1D-955C-BDFFDFE7C300"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new RmspReportSettings(),
                ReportColumns = new ReportColumnCollection(GetDefaultColumns())
            };
        }

        /// <summary>
        /// Pairs the constructor's report type id with a localized name and description from the
        /// resources.
        /// </summary>
        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(
                _reportTypeId,
                Resources.ReportDrivingSafety_Name,
                Resources.ReportDrivingSafety_Description
            );
        }

        /// <summary>
        /// Each entry pairs a name constant from RmspReportDataSource with a localized header and a
        /// boolean flag. Names must match the constants exactly for GetColumn to find them. A
        /// column missing from a template is treated as visible by most data source flags. Two
        /// headers do not follow their column names: DrivingQualityEvaluation uses a
        /// balanced-evaluation resource, and MarkAnalysisComment uses a comment resource.
        /// </summary>
        private static ReportColumn[] GetDefaultColumns() {
            return new[] {
                new ReportColumn(RmspReportDataSource.UnitTitleColumnName, Resources.Reports_DrivingSafetyUnitTitleColumnHeader, true),
                new ReportColumn(RmspReportDataSource.StateNumberColumnName, Resources.Reports_DrivingSafetyStateNumberColumnHeader, true),
                new ReportColumn(RmspReportDataSource.DriverNameColumnName, Resources.Reports_DrivingSafetyDriverNameColumnHeader, true),
                new ReportColumn(RmspReportDataSource.UnitsTitlesColumnName, Resources.Reports_DrivingSafetyUnitsTitlesColumnHeader, true),
                new ReportColumn(RmspReportDataSource.StateNumbersColumnName, Resources.Reports_DrivingSafetyStateNumbersColumnHeader, true),
                new ReportColumn(RmspReportDataSource.UnitTypeColumnName, Resources.Reports_DrivingSafetyUnitTypeColumnHeader, false),
                new ReportColumn(RmspReportDataSource.UnitOwnerColumnName, Resources.Reports_DrivingSafetyUnitOwnerColumnHeader, false),
                new ReportColumn(RmspReportDataSource.UnitDescriptionColumnName, Resources.Reports_DrivingSafetyUnitDescriptionColumnHeader, false),
                new ReportColumn(RmspReportDataSource.DriversNamesColumnName, Resources.Reports_DrivingSafetyDriversNamesColumnHeader, true),
                new ReportColumn(RmspReportDataSource.DefiancePlaceColumnName, Resources.Reports_DrivingSafetyDefiancePlaceColumnHeader, true),
                new ReportColumn(RmspReportDataSource.DistanceColumnName, Resources.Reports_DrivingSafetyDistanceColumnHeader, true),
                new ReportColumn(RmspReportDataSource.MovementDurationColumnName, Resources.Reports_DrivingSafetyMovementDurationColumnHeader, true),
                new ReportColumn(RmspReportDataSource.MaxSpeedColumnName, Resources.Reports_DrivingSafetyMaxSpeedColumnHeader, true),
                new ReportColumn(RmspReportDataSource.AllowedSpeedOverdraftColumnName, Resources.Reports_DrivingSafetyAllowedSpeedOverdraftColumnHeader, true),
                new ReportColumn(RmspReportDataSource.AllowedSpeedOverdraftTotalTimeColumnName, Resources.Reports_DrivingSafetyAllowedSpeedOverdraftTotalTimeColumnHeader, false),
                new ReportColumn(RmspReportDataSource.AllowedSpeedOverdraftPercentsColumnName, Resources.Reports_DrivingSafetyAllowedSpeedOverdraftPercentsColumnHeader, false),
                new ReportColumn(RmspReportDataSource.AllowedSpeedOverdraftTimesColumnName, Resources.Reports_DrivingSafetyAllowedSpeedOverdraftTimesColumnHeader, false),
                new ReportColumn(RmspReportDataSource.CriticalSpeedOverdraftColumnName, Resources.Reports_DrivingSafetyCriticalSpeedOverdraftColumnHeader, true),
                new ReportColumn(RmspReportDataSource.CriticalSpeedOverdraftTotalTimeColumnName, Resources.Reports_DrivingSafetyCriticalSpeedOverdraftTotalTimeColumnHeader, false),
                new ReportColumn(RmspReportDataSource.CriticalSpeedOverdraftPercentsColumnName, Resources.Reports_DrivingSafetyCriticalSpeedOverdraftPercentsColumnHeader, false),
                new ReportColumn(RmspReportDataSource.CriticalSpeedOverdraftTimesColumnName, Resources.Reports_DrivingSafetyCriticalSpeedOverdraftTimesColumnHeader, false),
                new ReportColumn(RmspReportDataSource.SeatBeltColumnName, Resources.Reports_DrivingSafetySeatBeltColumnHeader, false),
                new ReportColumn(RmspReportDataSource.BeamsColumnName, Resources.Reports_DrivingSafetyBeamsColumnHeader, false),
                new ReportColumn(RmspReportDataSource.BrackingsColumnName, Resources.Reports_DrivingSafetyBrackingsColumnHeader, true),
                new ReportColumn(RmspReportDataSource.AccelerationsColumnName, Resources.Reports_DrivingSafetyAccelerationsColumnHeader, true),
                new ReportColumn(RmspReportDataSource.RotationsRightColumnName, Resources.Reports_DrivingSafetyRotationsRightColumnHeader, true),
                new ReportColumn(RmspReportDataSource.RotationsLeftColumnName, Resources.Reports_DrivingSafetyRotationsLeftColumnHeader, true),
                new ReportColumn(RmspReportDataSource.EngineRevolutionsColumnName, Resources.Reports_DrivingSafetyEngineRevolutionsColumnHeader, false),
                new ReportColumn(RmspReportDataSource.SpeedRegimeQualityColumnName, Resources.Reports_DrivingSafetySpeedRegimeQualityColumnHeader, true),
                new ReportColumn(RmspReportDataSource.SeatBeltQualityColumnName, Resources.Reports_DrivingSafetySeatBeltQualityColumnHeader, false),
                new ReportColumn(RmspReportDataSource.BeamsQualityColumnName, Resources.Reports_DrivingSafetyBeamsQualityColumnHeader, false),
                new ReportColumn(RmspReportDataSource.BrakingsQualityColumnName, Resources.Reports_DrivingSafetyBrakingsQualityColumnHeader, true),
                new ReportColumn(RmspReportDataSource.AccelerationsQualityColumnName, Resources.Reports_DrivingSafetyAccelerationsQualityColumnHeader, true),
                new ReportColumn(RmspReportDataSource.RotationsRightQualityColumnName, Resources.Reports_DrivingSafetyRotationsRightQualityColumnHeader, true),
                new ReportColumn(RmspReportDataSource.RotationsLeftQualityColumnName, Resources.Reports_DrivingSafetyRotationsLeftQualityColumnHeader, true),
                new ReportColumn(RmspReportDataSource.EngineRevolutionsQualityColumnName, Resources.Reports_DrivingSafetyEngineRevolutionsQualityColumnHeader, false),
                new ReportColumn(RmspReportDataSource.DrivingQualityEvaluationColumnName, Resources.Reports_DrivingSafetyBalancedEvaluationColumnHeader, true),
                new ReportColumn(RmspReportDataSource.MarkAnalysisCommentColumnName, Resources.RmspReportDescriptor_GetDefaultColumns_Comment, false)
            };
        }

        /// <summary>
        /// Returns a constant false and does not depend on any instance state.
        /// </summary>
        public bool IsAvailalbleForQuickBuild() {
            return false;
        }

        /// <summary>
        /// Returns a constant true, in contrast to the quick-build answer above.
        /// </summary>
        public bool IsAvailalbleForScheduling() {
            return true;
        }

        /// <summary>
        /// Builds a new list on each call holding RawData and ComputedData, in that order.
        /// </summary>
        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes() {
            return new global::System.Collections.ObjectModel.ReadOnlyList<ReportDataSourceType>(new[]
                                                  {
                                                      ReportDataSourceType.RawData,
                                                      ReportDataSourceType.ComputedData
                                                  });
        }
    }    
}
