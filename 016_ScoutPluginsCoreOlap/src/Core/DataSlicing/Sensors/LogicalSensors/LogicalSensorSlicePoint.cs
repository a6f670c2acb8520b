/*
 * Pairs a timestamp with a value held as System.ValueType, so numbers, booleans and other structs
 * are stored boxed.
 */
using System;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors
{
	public struct LogicalSensorSlicePoint
	{
		public LogicalSensorSlicePoint(DateTime timestampUtc, ValueType value):
			this()
		{
			TimestampUtc = timestampUtc;
			Value = value;
		}


		public DateTime TimestampUtc { get; set; }

		public ValueType Value { get;  set; }
	}
}
