/*
 * Device and StartTime to EndTime window for a terminal mileage query.
 */
using Scout.Infrastructure.Devices;

using System;

namespace Scout.Plugins.Core.Configurator
{
	public class TerminalMileageRequest
	{
		public DeviceId DeviceId { get; set; }

		public DateTime StartTime { get; set; }

		public DateTime EndTime { get; set; }
	}
}
