/*
 * Describes one sensor inside a slice: its number, the type of its values, an optional starting
 * point and the ordered points. Every property is set once by the constructor, and the reader
 * builds one per stored item.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors
{
	public class LogicalSensorSliceItem
	{
		public LogicalSensorSliceItem(
			ushort sensorNumber,
			ClrType valueType,
			LogicalSensorSlicePoint? initialPoint,
			IReadOnlyList<LogicalSensorSlicePoint> points):
				base()
		{
			SensorNumber = sensorNumber;
			ValueType = valueType;
			InitialPoint = initialPoint;
			Points = points;
		}


		public ushort SensorNumber { get; private set; }

		public ClrType ValueType { get; private set; }

		public IReadOnlyList<LogicalSensorSlicePoint> Points { get; private set; }

		public LogicalSensorSlicePoint? InitialPoint { get; private set; }
	}
}
