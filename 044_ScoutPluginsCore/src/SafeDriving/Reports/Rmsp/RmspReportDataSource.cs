/*
 * Holds the data and settings for one driving-safety report and answers, through its Is...Visible
 * properties, whether each report column should be shown. Every flag looks up a column by its name
 * constant in ReportColumns through GetColumn and treats an absent column as visible, so only an
 * entry that is present with IsVisible false hides it. Some flags also depend on TargetType being
 * exactly "Unit" or "Driver", which switches between the per-unit and per-driver column sets. The
 * name constants are the shared keys: RmspReportDescriptor builds its default columns from them,
 * and lookups compare names exactly.
 */
using System;
using System.Linq;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    /// <summary>
    /// All properties have public setters and nothing is computed up front, so each visibility flag
    /// reflects whatever ReportColumns and TargetType hold at the moment it is read.
    /// </summary>
    public class RmspReportDataSource : IReportDataSource
    {
        #region Column names

        /// <summary>
        /// Column name constants. Each must equal the Name of a ReportColumn for GetColumn to find
        /// it, and string == is a case-sensitive ordinal comparison, so "unittitle" would not match
        /// "UnitTitle".
        /// </summary>
        public static readonly string ObjectTitleColumnName = "ObjectTitle";
        public static readonly string AggregatedObjectsColumnName = "AggregatedObjects";

        /// <summary>
        /// UnitTitle and DriverName together decide IsObjectTitleVisible, while StateNumber has a
        /// flag of its own.
        /// </summary>
        public static readonly string UnitTitleColumnName = "UnitTitle";
        public static readonly string StateNumberColumnName = "StateNumber";
        public static readonly string DriverNameColumnName = "DriverName";

        /// <summary>
        /// Together these three decide IsAggregatedObjectsVisible. UnitsTitles and StateNumbers
        /// also have flags that require TargetType "Driver", and DriversNames has both an ungated
        /// flag and one that requires "Unit".
        /// </summary>
        public static readonly string UnitsTitlesColumnName = "UnitsTitles";
        public static readonly string StateNumbersColumnName = "StateNumbers";
        public static readonly string DriversNamesColumnName = "DriversNames";

        public static readonly string DefiancePlaceColumnName = "DefiancePlace";

        public static readonly string UnitTypeColumnName = "UnitType";
        public static readonly string UnitOwnerColumnName = "UnitOwner";
        public static readonly string UnitDescriptionColumnName = "UnitDescription";

        public static readonly string DistanceColumnName = "Distance";
        public static readonly string MaxSpeedColumnName = "MaxSpeed";

        /// <summary>
        /// Each overdraft level has four columns, and each has its own independent flag. Hiding
        /// AllowedSpeedOverdraft does not hide its total time, percents or times columns.
        /// </summary>
        public static readonly string AllowedSpeedOverdraftColumnName = "AllowedSpeedOverdraft";
        public static readonly string AllowedSpeedOverdraftTotalTimeColumnName = "AllowedSpeedOverdraftTotalTime";
        public static readonly string AllowedSpeedOverdraftPercentsColumnName = "AllowedSpeedOverdraftPercents";
        public static readonly string AllowedSpeedOverdraftTimesColumnName = "AllowedSpeedOverdraftTimes";

        public static readonly string CriticalSpeedOverdraftColumnName = "CriticalSpeedOverdraft";
        public static readonly string CriticalSpeedOverdraftTotalTimeColumnName = "CriticalSpeedOverdraftTotalTime";
        public static readonly string CriticalSpeedOverdraftPercentsColumnName = "CriticalSpeedOverdraftPercents";
        public static readonly string CriticalSpeedOverdraftTimesColumnName = "CriticalSpeedOverdraftTimes";

        public static readonly string SeatBeltColumnName = "SeatBelt";
        public static readonly string BeamsColumnName = "Beams";
        /// <summary>
        /// Spelled "Brackings" here, while the quality column below uses "Brakings". Because lookup
        /// is exact, a stored column must carry the same spelling as its own constant.
        /// </summary>
        public static readonly string BrackingsColumnName = "Brackings";
        public static readonly string AccelerationsColumnName = "Accelerations";
        public static readonly string EngineRevolutionsColumnName = "EngineRevolutions";
        public static readonly string SpeedRegimeQualityColumnName = "SpeedRegimeQuality";
        public static readonly string SeatBeltQualityColumnName = "SeatBeltQuality";
        public static readonly string BeamsQualityColumnName = "BeamsQuality";
        public static readonly string BrakingsQualityColumnName = "BrakingsQuality";
        public static readonly string AccelerationsQualityColumnName = "AccelerationsQuality";
        public static readonly string EngineRevolutionsQualityColumnName = "EngineRevolutionsQuality";

        public static readonly string DrivingQualityEvaluationColumnName = "DrivingQualityEvaluation";

        public static readonly string RotationsLeftColumnName = "RotationsLeft";
        public static readonly string RotationsRightColumnName = "RotationsRight";
        public static readonly string RotationsLeftQualityColumnName = "RotationsLeftQuality";
        public static readonly string RotationsRightQualityColumnName = "RotationsRightQuality";

        /// <summary>
        /// IsCommentVisible reads this column, so the property name and the column name differ.
        /// </summary>
        public static readonly string MarkAnalysisCommentColumnName = "MarkAnalysisComment";

        public static readonly string MovementDurationColumnName = "MovementDuration";

        #endregion

        #region Report settings

        public RmspReportTitles Titles { get; set; }

        #endregion

        #region Report data

        public ScoutReportHeader Header { get; set; }

        public string TargetTitleColumnHeader { get; set; }

        public RmspReportTarget[] UnitDriverReports { get; set; }

        /// <summary>
        /// Compared with "Unit" and "Driver" by exact, case-sensitive equality. A null or any other
        /// value matches neither, so every Unit-gated and Driver-gated flag is false, while
        /// IsAggregatedObjectsVisible can still be true.
        /// </summary>
        public string TargetType { get; set; }

        public string AggregatedObjectsType { get; set; }

        public string TargetIds { get; set; }

        public string AllAggregatedObjectsIds { get; set; }

        public string TargetHeaderTooltip { get; set; }

        public string TargetCellTooltip { get; set; }

        public string AggregatedObjectsHeaderTooltip { get; set; }

        public string AggregatedObjectsCellTooltip { get; set; }

        public string DefiancesHeaderTooltip { get; set; }

        public string DefiancesCellTooltip { get; set; }

        /// <summary>
        /// Column settings read by every visibility flag. Null has two outcomes: most flags then
        /// return true, but IsObjectTitleVisible and IsAggregatedObjectsVisible return false.
        /// </summary>
        public ReportColumnCollection ReportColumns { get; set; }

        /// <summary>
        /// Returns the first column whose Name equals columnName. It returns null when the wrapper,
        /// its inner list or any match is missing. With duplicate names the earliest entry wins, so
        /// [Distance hidden, Distance visible] yields the hidden one. Callers read a null result as
        /// visible.
        /// </summary>
        private static ReportColumn GetColumn(ReportColumnCollection reportColumns, string columnName) {
            // Both levels are checked because either can be null, and Where on a null source would
            // throw.
            if (reportColumns == null || reportColumns.ReportColumns == null) {
                return null;
            }
            // The c != null test keeps a null entry in the list from throwing when its Name is
            // read.
            return reportColumns.ReportColumns.Where(c => c != null && c.Name == columnName).FirstOrDefault();
        }

        /// <summary>
        /// True when either the unit title column or the driver name column would show, and an
        /// absent column counts as shown. Example: UnitTitle present and hidden, DriverName absent
        /// gives false || true = true. Only when both are present and hidden is the result false.
        /// </summary>
        public bool IsObjectTitleVisible {
            get {
                // Unlike the single-column flags, a missing collection hides the combined title
                // instead of showing it.
                if (ReportColumns == null) {
                    return false;
                }
                ReportColumn unitTitleColumn = RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitTitleColumnName);
                ReportColumn driverNameColumn = RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DriverNameColumnName);
                return (unitTitleColumn == null || unitTitleColumn.IsVisible) || (driverNameColumn == null || driverNameColumn.IsVisible);
            }
        }

        /// <summary>
        /// This pattern is shared by the single-column flags below. A null collection or an absent
        /// column gives true, so only an explicitly hidden entry returns false.
        /// </summary>
        public bool IsStateNumberVisible {
            get {
                ReportColumn stateNumberColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.StateNumberColumnName) : null;
                return stateNumberColumn == null || stateNumberColumn.IsVisible;
            }
        }

        /// <summary>
        /// Shown when any of the three plural columns would show and the target is not exactly
        /// "Unit". Example: TargetType "Driver" with UnitsTitles hidden, StateNumbers hidden and
        /// DriversNames absent gives true. The same columns with TargetType "Unit" give false.
        /// </summary>
        public bool IsAggregatedObjectsVisible {
            get {
                if (ReportColumns == null) {
                    return false;
                }
                ReportColumn unitsTitlesColumn = RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitsTitlesColumnName);
                ReportColumn stateNumbersColumn = RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.StateNumbersColumnName);
                ReportColumn driversNamesColumn = RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DriversNamesColumnName);
                return ((unitsTitlesColumn == null || unitsTitlesColumn.IsVisible) || (stateNumbersColumn == null || stateNumbersColumn.IsVisible) || (driversNamesColumn == null || driversNamesColumn.IsVisible))
                    && !string.Equals(TargetType, "Unit");
            }
        }

        public bool IsDefiancePlaceVisible {
            get {
                ReportColumn defiancePlaceColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DefiancePlaceColumnName) : null;
                return defiancePlaceColumn == null || defiancePlaceColumn.IsVisible;
            }
        }

        public bool IsUnitTypeVisible {
            get {
                ReportColumn unitTypeColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitTypeColumnName) : null;
                return unitTypeColumn == null || unitTypeColumn.IsVisible;
            }
        }

        public bool IsUnitOwnerVisible {
            get {
                ReportColumn unitOwnerColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitOwnerColumnName) : null;
                return unitOwnerColumn == null || unitOwnerColumn.IsVisible;
            }
        }

        public bool IsUnitDescriptionVisible {
            get {
                ReportColumn unitDescriptionColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitDescriptionColumnName) : null;
                return unitDescriptionColumn == null || unitDescriptionColumn.IsVisible;
            }
        }

        public bool IsDistanceVisible {
            get {
                ReportColumn distanceColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DistanceColumnName) : null;
                return distanceColumn == null || distanceColumn.IsVisible;
            }
        }

        /// <summary>
        /// Reads the same DriversNames column as IsColumnDriversVisible but ignores TargetType. The
        /// two flags therefore disagree whenever the target is not "Unit" and the column would
        /// show.
        /// </summary>
        public bool IsDriversVisible {
            get {
                ReportColumn driversNamesColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DriversNamesColumnName) : null;
                return driversNamesColumn == null || driversNamesColumn.IsVisible;
            }
        }

        public bool IsMaxSpeedVisible {
            get {
                ReportColumn maxSpeedColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.MaxSpeedColumnName) : null;
                return maxSpeedColumn == null || maxSpeedColumn.IsVisible;
            }
        }

        /// <summary>
        /// The four allowed-overdraft flags below each check only their own column; none of them
        /// looks at the others.
        /// </summary>
        public bool IsAllowedSpeedOverdraftVisible {
            get {
                ReportColumn allowedSpeedOverdraftColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AllowedSpeedOverdraftColumnName) : null;
                return allowedSpeedOverdraftColumn == null || allowedSpeedOverdraftColumn.IsVisible;
            }
        }

        public bool IsAllowedSpeedOverdraftTimesVisible {
            get {
                ReportColumn allowedSpeedOverdraftTimesColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AllowedSpeedOverdraftTimesColumnName) : null;
                return allowedSpeedOverdraftTimesColumn == null || allowedSpeedOverdraftTimesColumn.IsVisible;
            }
        }

        public bool IsAllowedSpeedOverdraftTotalTimeVisible {
            get {
                ReportColumn allowedSpeedOverdraftTotalTimeColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AllowedSpeedOverdraftTotalTimeColumnName) : null;
                return allowedSpeedOverdraftTotalTimeColumn == null || allowedSpeedOverdraftTotalTimeColumn.IsVisible;
            }
        }

        public bool IsAllowedSpeedOverdraftPercentsVisible {
            get {
                ReportColumn allowedSpeedOverdraftPercentsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AllowedSpeedOverdraftPercentsColumnName) : null;
                return allowedSpeedOverdraftPercentsColumn == null || allowedSpeedOverdraftPercentsColumn.IsVisible;
            }
        }

        /// <summary>
        /// The critical-overdraft group follows the same rule: four independent flags, one per
        /// column.
        /// </summary>
        public bool IsCriticalSpeedOverdraftVisible {
            get {
                ReportColumn criticalSpeedOverdraftColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.CriticalSpeedOverdraftColumnName) : null;
                return criticalSpeedOverdraftColumn == null || criticalSpeedOverdraftColumn.IsVisible;
            }
        }

        public bool IsCriticalSpeedOverdraftTimesVisible {
            get {
                ReportColumn criticalSpeedOverdraftTimesColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.CriticalSpeedOverdraftTimesColumnName) : null;
                return criticalSpeedOverdraftTimesColumn == null || criticalSpeedOverdraftTimesColumn.IsVisible;
            }
        }

        public bool IsCriticalSpeedOverdraftTotalTimeVisible {
            get {
                ReportColumn criticalSpeedOverdraftTotalTimeColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.CriticalSpeedOverdraftTotalTimeColumnName) : null;
                return criticalSpeedOverdraftTotalTimeColumn == null || criticalSpeedOverdraftTotalTimeColumn.IsVisible;
            }
        }

        public bool IsCriticalSpeedOverdraftPercentsVisible {
            get {
                ReportColumn criticalSpeedOverdraftPercentsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.CriticalSpeedOverdraftPercentsColumnName) : null;
                return criticalSpeedOverdraftPercentsColumn == null || criticalSpeedOverdraftPercentsColumn.IsVisible;
            }
        }

        public bool IsSeatBeltVisible {
            get {
                ReportColumn seatBeltColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.SeatBeltColumnName) : null;
                return seatBeltColumn == null || seatBeltColumn.IsVisible;
            }
        }

        public bool IsBeamsVisible {
            get {
                ReportColumn beamsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.BeamsColumnName) : null;
                return beamsColumn == null || beamsColumn.IsVisible;
            }
        }

        public bool IsBrackingsVisible {
            get {
                ReportColumn brackingsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.BrackingsColumnName) : null;
                return brackingsColumn == null || brackingsColumn.IsVisible;
            }
        }

        public bool IsAccelerationsVisible {
            get {
                ReportColumn accelerationsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AccelerationsColumnName) : null;
                return accelerationsColumn == null || accelerationsColumn.IsVisible;
            }
        }

        public bool IsEngineRevolutionsVisible {
            get {
                ReportColumn engineRevolutionsColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.EngineRevolutionsColumnName) : null;
                return engineRevolutionsColumn == null || engineRevolutionsColumn.IsVisible;
            }
        }

        /// <summary>
        /// Quality flags do not depend on their matching measurement flags. For instance,
        /// SeatBeltQuality can be visible while SeatBelt is hidden, because each looks up only its
        /// own name.
        /// </summary>
        public bool IsSpeedRegimeQualityVisible {
            get {
                ReportColumn speedRegimeQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.SpeedRegimeQualityColumnName) : null;
                return speedRegimeQualityColumn == null || speedRegimeQualityColumn.IsVisible;
            }
        }

        public bool IsSeatBeltQualityVisible {
            get {
                ReportColumn seatBeltQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.SeatBeltQualityColumnName) : null;
                return seatBeltQualityColumn == null || seatBeltQualityColumn.IsVisible;
            }
        }

        public bool IsBeamsQualityVisible {
            get {
                ReportColumn beamsQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.BeamsQualityColumnName) : null;
                return beamsQualityColumn == null || beamsQualityColumn.IsVisible;
            }
        }

        public bool IsBrakingsQualityVisible {
            get {
                ReportColumn brakingsQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.BrakingsQualityColumnName) : null;
                return brakingsQualityColumn == null || brakingsQualityColumn.IsVisible;
            }
        }

        public bool IsAccelerationsQualityVisible {
            get {
                ReportColumn accelerationsQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.AccelerationsQualityColumnName) : null;
                return accelerationsQualityColumn == null || accelerationsQualityColumn.IsVisible;
            }
        }

        public bool IsEngineRevolutionsQualityVisible {
            get {
                ReportColumn engineRevolutionsQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.EngineRevolutionsQualityColumnName) : null;
                return engineRevolutionsQualityColumn == null || engineRevolutionsQualityColumn.IsVisible;
            }
        }

        /// <summary>
        /// An overall evaluation column with the same absent-means-visible rule. It is not tied to
        /// the individual quality flags above.
        /// </summary>
        public bool IsDrivingQualityEvaluationVisible {
            get {
                ReportColumn drivingQualityEvaluationColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DrivingQualityEvaluationColumnName) : null;
                return drivingQualityEvaluationColumn == null || drivingQualityEvaluationColumn.IsVisible;
            }
        }

        /// <summary>
        /// Requires TargetType exactly "Unit" and DriversNames absent or visible. A null TargetType
        /// yields false even when the column is explicitly visible.
        /// </summary>
        public bool IsColumnDriversVisible {
            get {
                ReportColumn driversNamesColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.DriversNamesColumnName) : null;
                return string.Equals(TargetType, "Unit") && (driversNamesColumn == null || driversNamesColumn.IsVisible);
            }
        }

        /// <summary>
        /// Mirror of IsColumnDriversVisible for driver targets. It needs TargetType exactly
        /// "Driver" and UnitsTitles absent or visible; "driver" in lower case fails.
        /// </summary>
        public bool IsUnitsTitlesVisible {
            get {
                ReportColumn unitsTitlesColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.UnitsTitlesColumnName) : null;
                return string.Equals(TargetType, "Driver") && (unitsTitlesColumn == null || unitsTitlesColumn.IsVisible);
            }
        }

        /// <summary>
        /// Uses the same "Driver" gate as IsUnitsTitlesVisible but reads the plural StateNumbers
        /// column. It is separate from IsStateNumberVisible, which has no gate.
        /// </summary>
        public bool IsStateNumbersVisible {
            get {
                ReportColumn stateNumbersColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.StateNumbersColumnName) : null;
                return string.Equals(TargetType, "Driver") && (stateNumbersColumn == null || stateNumbersColumn.IsVisible);
            }
        }

        /// <summary>
        /// The rotation flags and their quality counterparts below are four independent
        /// single-column lookups.
        /// </summary>
        public bool IsRotationsLeftVisible {
            get {
                ReportColumn rotationsLeftColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.RotationsLeftColumnName) : null;
                return rotationsLeftColumn == null || rotationsLeftColumn.IsVisible;
            }
        }

        public bool IsRotationsRightVisible {
            get {
                ReportColumn rotationsRightColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.RotationsRightColumnName) : null;
                return rotationsRightColumn == null || rotationsRightColumn.IsVisible;
            }
        }

        public bool IsRotationsLeftQualityVisible {
            get {
                ReportColumn rotationsLeftQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.RotationsLeftQualityColumnName) : null;
                return rotationsLeftQualityColumn == null || rotationsLeftQualityColumn.IsVisible;
            }
        }

        public bool IsRotationsRightQualityVisible {
            get {
                ReportColumn rotationsRightQualityColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.RotationsRightQualityColumnName) : null;
                return rotationsRightQualityColumn == null || rotationsRightQualityColumn.IsVisible;
            }
        }

        /// <summary>
        /// Looks up MarkAnalysisComment. When renaming, keep the constant, not this property name,
        /// in step with the stored column names.
        /// </summary>
        public bool IsCommentVisible {
            get {
                ReportColumn markAnalysisCommentColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.MarkAnalysisCommentColumnName) : null;
                return markAnalysisCommentColumn == null || markAnalysisCommentColumn.IsVisible;
            }
        }

        /// <summary>
        /// MovementDuration uses the same absent-means-visible rule. A null ReportColumns also
        /// gives true here.
        /// </summary>
        public bool IsMovementDurationVisible {
            get {
                ReportColumn movementDurationColumn = ReportColumns != null ? RmspReportDataSource.GetColumn(ReportColumns, RmspReportDataSource.MovementDurationColumnName) : null;
                return movementDurationColumn == null || movementDurationColumn.IsVisible;
            }
        }

        #endregion
    }
}
