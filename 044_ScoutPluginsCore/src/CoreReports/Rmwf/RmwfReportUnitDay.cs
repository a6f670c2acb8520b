/*
 * Holds one day's row of a unit report, mostly as text, with a nested array of period rows. The
 * class has no logic, so its caller sets every value.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
	public class RmwfReportUnitDay
	{
        public string Day { get; set; }
		public bool IsWeekEnd { get; set; }
		public string BeginDateTime { get; set; }
		public string InitialFuelLevel { get; set; }
		public string EndDateTime { get; set; }
		public string FinalFuelLevel { get; set; }
		public string Duration { get; set; }
		public string FuelChange { get; set; }
		public string EngineIdleDuration { get; set; }
		public string EngineActiveWorkDuration { get; set; }
		public RmwfReportUnitDayPeriod[] Periods { get; set; }
		public string AverageSpeed { get; set; }
		public string Mileage { get; set; }

        /// <summary>
        /// DateTime copies of the begin and end times, held beside the string fields; nothing here
        /// keeps the two in step.
        /// </summary>
        public DateTime BeginDateTimeValue { get; set; }
        public DateTime EndDateTimeValue { get; set; }

	}
}
