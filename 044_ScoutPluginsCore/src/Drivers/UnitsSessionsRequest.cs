/*
 * Request for the sessions of the listed units within a date-time range.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Drivers
{
	public class UnitsSessionsRequest
	{
		#region Public Properties

		public int[] UnitsIds { get; set; }

		public DateTimeRange DateTimeRange { get; set; }

		#endregion
	}
}
