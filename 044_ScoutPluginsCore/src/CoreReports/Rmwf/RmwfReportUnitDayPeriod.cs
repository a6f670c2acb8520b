/*
 * Holds one period row within a day entry. Its times, fuel, engine, address, speed and mileage
 * values are text. It also has an integer type code, DateTime bounds and two extra string tags.
 * The class only stores values.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
	public class RmwfReportUnitDayPeriod
	{
		public string PeriodName { get; set; }
		public string BeginDateTime { get; set; }
		public string InitialFuelLevel { get; set; }
		public string EndDateTime { get; set; }
		public string FinalFuelLevel { get; set; }
		public string Duration { get; set; }
		public string FuelChange { get; set; }
		public string EngineIdleDuration { get; set; }
		public string EngineActiveWorkDuration { get; set; }
		public string Address { get; set; }
		public string AverageSpeed { get; set; }
		public string Mileage { get; set; }
		/// <summary>
		/// Integer type code for the period; this class does not define what its values mean.
		/// </summary>
		public int PeriodTypeCode { get; set; }

        public DateTime BeginDateTimeValue { get; set; }
        public DateTime EndDateTimeValue { get; set; }
        
        public string InteractionTag { get; set; }
        
        public string SensorValue { get; set; }
	}
}
