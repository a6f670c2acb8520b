/*
 * Groups a timestamp and a file name with the recording events that belong to them.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
	public class DvrRecordReasonPackage
	{
		public DateTime Timestamp { get; set; }
		public string FileName { get; set; }
		public DvrRecordEvent[] Events { get; set; }
	}
}
