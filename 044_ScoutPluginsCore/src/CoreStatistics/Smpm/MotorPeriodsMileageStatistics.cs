namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	/// <summary>
	/// Class contains collection of motor periods with specific mileage data
	/// </summary>
	public class MotorPeriodsMileageStatistics : Scout.Plugins.Core.Statistics.IStatistics
	{
		/// <summary>
		/// Construct <see cref="MotorPeriodsMileageStatistics"/> instance
		/// </summary>
		public MotorPeriodsMileageStatistics()
		{
		}

		/// <summary>
		/// Construct <see cref="MotorPeriodsMileageStatistics"/> instance
		/// </summary>
		/// <param name="motorPeriods">Collection of motor periods</param>
		public MotorPeriodsMileageStatistics(MotorPeriodMileage[] motorPeriods)
		{
			// The array is stored as passed, with no copy made; it may be null.
			MotorPeriods = motorPeriods;
		}

		/// <summary>
		/// Collection of motor periods
		/// </summary>
		public MotorPeriodMileage[] MotorPeriods { get; set; }
	}
}
