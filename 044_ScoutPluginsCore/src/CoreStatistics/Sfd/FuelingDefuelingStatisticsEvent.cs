/*
 * Describes one fueling or defueling event: its type, timestamps, optional location, and fuel
 * volumes at the start and end. Each period and volume is kept both as an adjusted value and as an
 * original one.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.CoreReports.Rfd;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
	public class FuelingDefuelingStatisticsEvent
	{
		#region Public Properties

		public DateTimeRange Period { get; set; }

		public DateTimeRange OriginalPeriod { get; set; }

		public System.DateTime Timestamp { get; set; }

		public System.DateTime AjustedTimestamp { get; set; }

		public RfdStatisticsFuelEventType EventType { get; set; }

		public double BeginFuelVolumeL { get; set; }

		public double EndFuelVolumeL { get; set; }

		public double OriginalBeginFuelVolumeL { get; set; }

		public double OriginalEndFuelVolumeL { get; set; }

		public Location? Location { get; set; }

		#endregion
	}
}
