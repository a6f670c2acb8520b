/*
 * Plain data classes that hold report content for each unit. Each unit has an array of day
 * records, each day has an array of period records, and each unit has one summary. Almost every
 * value is already a string; only the dates, the unit id, the period type code and the weekend
 * flag keep their own types.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rmp
{
    public class RmpReportUnit
    {
        public string UnitTitle { get; set; }
        public int UnitId { get; set; }
        public RmpReportUnitDay[] DayReports { get; set; }
        public RmpReportUnitSummary Summary { get; set; }
    }

    public class RmpReportUnitDay
    {
        public string AverageSpeed { get; set; }
        public string Mileage { get; set; }
        public string Day { get; set; }
        /// <summary>
        /// Begin and end times are kept twice, as a DateTime in the ...Value property and as a
        /// separate string. Nothing in these classes keeps the two in step.
        /// </summary>
        public DateTime BeginDateTimeValue { get; set; }
        public string BeginDateTime { get; set; }
        public DateTime EndDateTimeValue { get; set; }
        public string EndDateTime { get; set; }
        public string Duration { get; set; }
        public string EngineIdleDuration { get; set; }
        public string EngineActiveWorkDuration { get; set; }
        public RmpReportUnitDayPeriod[] Periods { get; set; }
        public bool IsWeekEnd { get; set; }
    }

    public class RmpReportUnitDayPeriod
    {
        public string PeriodName { get; set; }
        public DateTime BeginDateTimeValue { get; set; }
        public string BeginDateTime { get; set; }
        public DateTime EndDateTimeValue { get; set; }
        public string EndDateTime { get; set; }
        public string Duration { get; set; }
        public string Address { get; set; }
        public string AverageSpeed { get; set; }
        public string Mileage { get; set; }
        /// <summary>
        /// An integer code stored alongside the string fields of the same period; its values are
        /// not defined in these classes.
        /// </summary>
        public int PeriodTypeCode { get; set; }
        public string EngineIdleDuration { get; set; }
        public string EngineActiveWorkDuration { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>
    /// Every summary total is a string, so any arithmetic on these values has to happen before they
    /// are stored here.
    /// </summary>
    public class RmpReportUnitSummary
    {
        public string EngineOnTime { get; set; }
        public string EngineIdleTime { get; set; }
        public string EngineActiveWorkTime { get; set; }
        public string FuelSpentText { get; set; }
        public string Mileage { get; set; }
        public string BreakMileage { get; set; }
        public string AverageSpeed { get; set; }
        public string MaxSpeed { get; set; }
        public string TotalMoveTime { get; set; }
        public string TotalStopTime { get; set; }
        public string TotalBreakTime { get; set; }
        public string TotalTime { get; set; }
    }
}
