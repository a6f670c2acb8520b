/*
 * Holds a logical-sensor slice as a read-only list of per-sensor items, keeping the list reference
 * it is given without checks.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors
{
	public sealed class LogicalSensorSlice : ISliceData
	{
		public LogicalSensorSlice(IReadOnlyList<LogicalSensorSliceItem> items):
			base()
		{
			this.Items = items;
		}


		public IReadOnlyList<LogicalSensorSliceItem> Items { get; private set; }
	}
}
