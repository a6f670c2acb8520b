/*
 * Describes one accident record: its number, which the aggregator uses to drop duplicates, two
 * timestamps, an array of acceleration samples, and an optional address, location and speeds.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public class AccidentStatistics
	{
		#region Public Properties

		public uint AccidentNumber { get; set; }

		public System.DateTime AccidentDate { get; set; }

		public System.DateTime ReceiveTime { get; set; }

		public AccidentAccelerationStatistics[] AccidentData { get; set; }

		public string Address { get; set; }

		public Location? Location { get; set; }

		public double? SpeedKmh { get; set; }

		public double? SpeedGpsKmh { get; set; }

		#endregion
	}
}
