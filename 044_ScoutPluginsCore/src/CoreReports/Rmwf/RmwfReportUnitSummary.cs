/*
 * Holds a unit's report totals as strings: times, mileages, speeds, fuel volumes and counts, and
 * sensor statistics, plus one byte array. The class only stores values, so any calculation or
 * formatting happens in the code that fills it.
 */
namespace Scout.Plugins.Core.CoreReports.Rmwf
{
	public class RmwfReportUnitSummary
	{
		public string TotalTime { get; set; }
		public string TotalMoveTime { get; set; }
		public string TotalStopTime { get; set; }
		public string TotalBreakTime { get; set; }
		public string EngineOnTime { get; set; }
		public string EngineIdleTime { get; set; }
		public string EngineActiveWorkTime { get; set; }
		public string TotalMileage { get; set; }
		public string Mileage { get; set; }
		public string BreakMileage { get; set; }
		public string AverageSpeed { get; set; }
		public string MaxSpeed { get; set; }
		public string FuelSpent { get; set; }
		public string FuelConsumptionEstimateL { get; set; }
		public string InitialVolume { get; set; }
		public string FinalVolume { get; set; }
		public string MinVolume { get; set; }
		public string MaxVolume { get; set; }
		public string FuelingsVolume { get; set; }
		public string DefuelingsVolume { get; set; }
		/// <summary>
		/// Counts are stored as text like every other total, so a caller needs the writer's format
		/// to do arithmetic with them.
		/// </summary>
		public string FuelingsCount { get; set; }
		public string DefuelingsCount { get; set; }
        public string AverageFuelConsumptionLp100km { get; set; }
        public string AverageFuelConsumptionLph { get; set; }
        /// <summary>
        /// Sensor start, end, average, median, minimum and maximum values, also kept as text.
        /// </summary>
        public string SensorStartValue { get; set; }
        public string SensorEndValue { get; set; }
        public string SensorAvgValue { get; set; }
        public string SensorMedianValue { get; set; }
        public string SensorMinValue { get; set; }
        public string SensorMaxValue { get; set; }

        /// <summary>
        /// The only non-string member: raw bytes whose format this class does not set.
        /// </summary>
        public byte[] ImageBytes { get; set; }
	}
}
