/*
 * Carries the ranges read ahead of adaptive points: millisecond timestamp delta limits and either
 * integer or real value limits.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Standard
{
	internal class LogicalSensorSliceBoundsInfo
	{
		public long TimestampMinChangeMs;
		public long TimestampMaxChangeMs;

		public long IntegerValueMin;
		public long IntegerValueMax;

		public double RealValueMin;
		public double RealValueMax;
	}
}
