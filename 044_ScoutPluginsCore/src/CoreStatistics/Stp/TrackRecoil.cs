/*
 * Immutable value that holds the time range of one recoil in a track.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
	public struct TrackRecoil
	{
		public TrackRecoil(DateTimeRange period) : this()
		{
			Period = period;
		}
		public DateTimeRange Period { get; private set; }
	}
}
