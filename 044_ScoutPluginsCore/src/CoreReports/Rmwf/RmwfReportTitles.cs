/*
 * A plain bag of string properties for the RMWF report, grouped by name prefix. The groups cover
 * report-level entries, unit data, day-period column headers, a day footer, a day tooltip, and
 * unit summary entries for time, mileage, speed, fuel and sensor values. It has no logic, and
 * every property stays null until set.
 */
namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public class RmwfReportTitles
    {
        /// <summary>
        /// Report-level entries that are not tied to a unit.
        /// </summary>
        public string ReportTitle { get; set; }
        public string SupportTitle { get; set; }

        /// <summary>
        /// Unit data entries; the period is split into a whole-period entry plus from and to parts.
        /// </summary>
        public string UnitReportData_Object { get; set; }
        public string UnitReportData_Period { get; set; }
        public string UnitReportData_Period_From { get; set; }
        public string UnitReportData_Period_To { get; set; }
        public string UnitReportData_Sensor { get; set; }

        /// <summary>
        /// Some day-period headers share names with default column keys in RmwfReportDescriptor:
        /// Number, Action, Duration, FuelChange, EngineIdleDuration and EngineActiveWorkDuration.
        /// Address, AverageSpeed, Mileage and the fuel entries have no matching default column.
        /// </summary>
        public string UnitDayPeriodsHeader_Title { get; set; }
        public string UnitDayPeriodsHeader_Number { get; set; }
        public string UnitDayPeriodsHeader_Action { get; set; }
        public string UnitDayPeriodsHeader_Begin { get; set; }
        public string UnitDayPeriodsHeader_BeginDateTime { get; set; }
        public string UnitDayPeriodsHeader_InitialFuel { get; set; }
        public string UnitDayPeriodsHeader_End { get; set; }
        public string UnitDayPeriodsHeader_EndDateTime { get; set; }
        public string UnitDayPeriodsHeader_FinalFuel { get; set; }
        public string UnitDayPeriodsHeader_Duration { get; set; }
        public string UnitDayPeriodsHeader_FuelChange { get; set; }
        public string UnitDayPeriodsHeader_EngineIdleDuration { get; set; }
        public string UnitDayPeriodsHeader_EngineActiveWorkDuration { get; set; }
        public string UnitDayPeriodsHeader_Address { get; set; }
        public string UnitDayPeriodsHeader_AverageSpeed { get; set; }
        public string UnitDayPeriodsHeader_Mileage { get; set; }

        /// <summary>
        /// A single footer entry for the day total.
        /// </summary>
        public string UnitDayReportFooter_Total { get; set; }

        /// <summary>
        /// Summary entries fall into three name groups: time, then mileage and speed, then fuel
        /// volumes and counts.
        /// </summary>
        public string UnitReportSummary_Title { get; set; }
        public string UnitReportSummary_TotalTime { get; set; }
        public string UnitReportSummary_TotalStopTime { get; set; }
        public string UnitReportSummary_MoveTime { get; set; }
        public string UnitReportSummary_BreakTime { get; set; }
        public string UnitReportSummary_EngineOnTime { get; set; }
        public string UnitReportSummary_EngineIdleTime { get; set; }
        public string UnitReportSummary_EngineActiveWorkTime { get; set; }

        public string UnitReportSummary_TotalMileage { get; set; }
        public string UnitReportSummary_Mileage { get; set; }
        public string UnitReportSummary_BreakMileage { get; set; }
        public string UnitReportSummary_AverageSpeed { get; set; }
        public string UnitReportSummary_MaxSpeed { get; set; }

        public string UnitReportSummary_FuelSpent { get; set; }
        public string UnitReportSummary_AverageFuelConsumptionLp100km { get; set; }
        public string UnitReportSummary_AverageFuelConsumptionLph { get; set; }
        public string UnitReportSummary_CalculatedFuelConsumptionL { get; set; }
        public string UnitReportSummary_InitialFuelVolumeL { get; set; }
        public string UnitReportSummary_FinalFuelVolumeL { get; set; }
        public string UnitReportSummary_MinimalFuelVolumeL { get; set; }
        public string UnitReportSummary_MaximalFuelVolumeL { get; set; }
        public string UnitReportSummary_FuelingCount { get; set; }
        public string UnitReportSummary_DefuelingCount { get; set; }
        public string UnitReportSummary_FuelingVolumeL { get; set; }
        public string UnitReportSummary_DefuelingVolumeL { get; set; }

        public string UnitDayTooltip { get; set; }

        /// <summary>
        /// These six entries share names with six FunctionType cases handled by
        /// FunctionTypeExtension.Execute: Start, End, Avg, Median, Min and Max. There is no entry
        /// for Diff.
        /// </summary>
        public string UnitReportSummary_SensorStartValue { get; set; }
        public string UnitReportSummary_SensorEndValue { get; set; }
        public string UnitReportSummary_SensorAvgValue { get; set; }
        public string UnitReportSummary_SensorMedianValue { get; set; }
        public string UnitReportSummary_SensorMinValue { get; set; }
        public string UnitReportSummary_SensorMaxValue { get; set; }
    }
}
