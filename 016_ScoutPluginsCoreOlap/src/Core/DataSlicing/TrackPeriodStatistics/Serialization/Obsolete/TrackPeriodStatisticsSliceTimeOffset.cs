using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete
{
	/// <summary>
	/// Offset of a period duration in whole milliseconds, held in 64 bits: unlike SliceTimeOffset
	/// a cumulative duration is not bounded by the hour of the slice.
	/// </summary>
	public struct TrackPeriodStatisticsSliceTimeOffset
	{
		private readonly long _valueMsShift;

		public TrackPeriodStatisticsSliceTimeOffset(long valueMsShift)
		{
			_valueMsShift = valueMsShift;
		}

		/// <summary>
		/// The cast truncates toward zero, as SliceTimeOffset does.
		/// </summary>
		public TrackPeriodStatisticsSliceTimeOffset(TimeSpan timeSpan)
			: this((long)timeSpan.TotalMilliseconds)
		{
		}

		public long ValueMsShift => _valueMsShift;

		public TimeSpan ToTimeSpan()
		{
			return TimeSpan.FromMilliseconds(_valueMsShift);
		}
	}
}
