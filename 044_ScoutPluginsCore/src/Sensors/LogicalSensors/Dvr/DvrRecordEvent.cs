/*
 * One recording event: its id, its reason, and an offset in whole seconds held in a byte (0–255).
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
	public class DvrRecordEvent
	{
		public Guid EventId { get; set; }
		public RecordReason EventType { get; set; }
		public byte OffsetSeconds { get; set; }
	}
}
