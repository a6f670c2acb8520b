/*
 * Result of an aggregated statistics call: chunk status, optional chunk error code and text,
 * aggregation error text, and the aggregated results.
 */
namespace Scout.Plugins.Core.Statistics
{
	public class AggregatedStatisticsResponse
	{
		public StatisticsChunkResponseStatus Status { get; set; }
		public StatisticsErrorCode? ChunkErrorCode { get; set; }
		public string ChunkErrorText { get; set; }
		public string AggregationErrorText { get; set; }
		public AggregatedStatistic[] AggregatedStatistic { get; set; }
	}
}
