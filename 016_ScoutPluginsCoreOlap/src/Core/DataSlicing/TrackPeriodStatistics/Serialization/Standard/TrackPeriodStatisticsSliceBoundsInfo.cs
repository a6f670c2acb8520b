namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Standard
{
	/// <summary>
	///     Используется для адаптивной сериализации - определяет граничные значения коллекции точек.
	/// </summary>
	internal class TrackPeriodStatisticsSliceBoundsInfo
	{
		/// <summary>
		/// Smallest and largest gap between neighbouring timestamps, in whole milliseconds.
		/// </summary>
		public long TimestampMinChangeMs { get; set; }
		public long TimestampMaxChangeMs { get; set; }

		/// <summary>
		/// Smallest and largest total duration, in whole milliseconds.
		/// </summary>
		public long DurationMinMs { get; set; }
		public long DurationMaxMs { get; set; }
	}
}
