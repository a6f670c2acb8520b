/*
 * Holds a movement-and-parkings statistics result as a tree of plain data objects. The statistics
 * object lists units; each unit lists days and carries a summary; each day lists periods. None of
 * these types holds logic. CustomReportWriter and CustomReportReader hand instances to
 * CustomRmpReportSerialization to write and rebuild them.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp
{
    public class CustomRmpReportStatistics : ICustomReportStatistics
    {
        /// <summary>
        /// Fixed to the same Guid the writer tags this type with, so the type id and the serialized
        /// tag agree.
        /// </summary>
        public Guid StatisticTypeId => CoreStatisticsId.MovementAndParkings;
        public CustomReportHeader Header { get; set; }
        public IReadOnlyList<CustomRmpReportUnit> Units { get; set; }
        /// <summary>
        /// Error entries kept apart from Units, in their own list.
        /// </summary>
        public IReadOnlyList<CustomReportTargetErrorInfo> UnitsError { get; set; }
    }

    public class CustomRmpReportUnit
    {
        public string UnitTitle { get; set; }
        public int UnitId { get; set; }
        /// <summary>
        /// Per-day rows for the unit; Summary carries the values for the unit as a whole.
        /// </summary>
        public IReadOnlyList<CustomRmpReportUnitDay> Days { get; set; }
        public CustomRmpReportUnitSummary Summary { get; set; }
    }

    public class CustomRmpReportUnitDay
    {
        public double AverageSpeed { get; set; }
        public double MinimumSpeedKmh { get; set; }
        public double MaximumSpeedKmh { get; set; }
        public double Mileage { get; set; }
        public DateTime Day { get; set; }
        public DateTime BeginDateTime { get; set; }
        public DateTime BeginDateTimeValue { get; set; }
        public DateTime EndDateTime { get; set; }
        public DateTime EndDateTimeValue { get; set; }
        public TimeSpan Duration { get; set; }
        public TimeSpan EngineIdleDuration { get; set; }
        public TimeSpan EngineActiveWorkDuration { get; set; }
        /// <summary>
        /// Finer split of the day; each period has its own times, address, coordinates, speeds and
        /// engine durations.
        /// </summary>
        public IReadOnlyList<CustomRmpReportUnitDayPeriod> Periods { get; set; }
        public bool IsWeekEnd { get; set; }
        public double FuelConsumptionEstimateL { get; set; }
    }

    public class CustomRmpReportUnitDayPeriod
    {
        public string PeriodName { get; set; }
        /// <summary>
        /// Kind of the period, kept as a raw byte.
        /// </summary>
        public byte PeriodType { get; set; }
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public TimeSpan Duration { get; set; }
        public string Address { get; set; }
        public double AverageSpeed { get; set; }
        public double MinimumSpeedKmh { get; set; }
        public double MaximumSpeedKmh { get; set; }
        public double Mileage { get; set; }
        public TimeSpan EngineIdleDuration { get; set; }
        public TimeSpan EngineActiveWorkDuration { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Each time total here has a matching percent field, except EngineOnTime and TotalTime.
    /// </summary>
    public class CustomRmpReportUnitSummary
    {
        public TimeSpan EngineOnTime { get; set; }
        public TimeSpan EngineIdleTime { get; set; }
        public double EngineIdleTimePercent { get; set; }
        public TimeSpan EngineActiveWorkTime { get; set; }
        public double EngineActiveWorkTimePercent { get; set; }
        public double FuelConsumptionEstimateL { get; set; }
        public double Mileage { get; set; }
        public double BreakMileage { get; set; }
        public double AverageSpeed { get; set; }
        public double MinimumSpeedKmh { get; set; }
        public double MaximumSpeedKmh { get; set; }
        public TimeSpan TotalMoveTime { get; set; }
        public double TotalMoveTimePercent { get; set; }
        public TimeSpan TotalStopTime { get; set; }
        public double TotalStopTimePercent { get; set; }
        public TimeSpan TotalBreakTime { get; set; }
        public double TotalBreakTimePercent { get; set; }
        public TimeSpan TotalTime { get; set; }
    }
}
