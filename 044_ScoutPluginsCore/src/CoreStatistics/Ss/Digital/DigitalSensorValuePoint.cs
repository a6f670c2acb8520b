using System;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Digital
{
    /// <summary>
    /// Digital sensor value statistic point
    /// </summary>
    public struct DigitalSensorValuePoint
    {
		/// <summary>
		/// Initializes a new instance of <see cref="DigitalSensorValuePoint"/> structure.
		/// </summary>
		/// <param name="timestamp">Point timestamp</param>
		/// <param name="value">Point value</param>
		/// <param name="isVirtual">If point has virtual timestamp</param>
		public DigitalSensorValuePoint(DateTime timestamp, string value, bool isVirtual = false) : this()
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
		public string Value { get; private set; }
		/// <summary>
		/// Whether <see cref="Timestamp"/> is virtual (generated or preferably should be generated)
		/// </summary>
		public bool IsVirtual { get; private set; }
    }
}
