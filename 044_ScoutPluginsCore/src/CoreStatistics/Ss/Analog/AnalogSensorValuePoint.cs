using System;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Analog
{
	/// <summary>
	/// Analog sensor value statistic point
	/// </summary>
	public struct AnalogSensorValuePoint
	{
		/// <summary>
		/// Initializes a new instance of <see cref="AnalogSensorValuePoint"/> structure.
		/// </summary>
		/// <param name="timestamp">Point timestamp</param>
		/// <param name="value">Point value</param>
		/// <param name="isVirtual">If point has virtual timestamp</param>
		public AnalogSensorValuePoint(DateTime timestamp, double value, bool isVirtual = false) : this()
		{
			// All three properties are set here; the chained this() lets the struct constructor
			// assign auto-properties.
			Timestamp = timestamp;
			Value = value;
			IsVirtual = isVirtual;
		}

		/// <summary>
		/// Time when <see cref="Value"/> is recorded
		/// </summary>
		public DateTime Timestamp { get; private set; }

		/// <summary>
		/// Value that was recorded
		/// </summary>
		public double Value { get; private set; }

		/// <summary>
		/// Whether <see cref="Timestamp"/> is virtual (generated or preferably should be generated)
		/// </summary>
		public bool IsVirtual { get; private set; }
	}
}
