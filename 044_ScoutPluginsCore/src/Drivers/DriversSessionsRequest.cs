/*
 * Request for the sessions of the listed drivers within a date-time range.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Drivers
{
	public class DriversSessionsRequest
	{
		#region Public Properties

		public int[] DriverIds { get; set; }

		public DateTimeRange DateTimeRange { get; set; }

		#endregion
	}
}
