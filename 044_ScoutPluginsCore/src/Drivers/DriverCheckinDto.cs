/*
 * Record of a driver check-in: its id, its timestamp, and optional terminal, token, driver and
 * unit ids.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
	public class DriverCheckinDto
	{
		public int Id { get; set; }

		public int? TerminalId { get; set; }

		public int? TokenId { get; set; }

		public int? DriverId { get; set; }

		public int? UnitId { get; set; }

		public DateTime TimeStamp { get; set; }
	}
}
