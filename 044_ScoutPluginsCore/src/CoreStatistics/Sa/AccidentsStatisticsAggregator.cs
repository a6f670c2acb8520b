/*
 * Merges accident statistics from several chunks into one result that holds each accident number
 * once. Chunks that are not AccidentsStatistics, or that hold no accidents, are skipped. Records
 * keep the order of their chunks and of the arrays within them.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public class AccidentsStatisticsAggregator : IStatisticsAggregator
	{
		#region Public Methods and Operators

		public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
		{
			if (statisticsChunks == null)
				return null;
			if (statisticsChunks.Count == 0)
				return null;
			// A single chunk is returned as is, or as null if it is another statistics type.
			if (statisticsChunks.Count == 1)
				return statisticsChunks[0] as AccidentsStatistics;

			var statistics = new List<AccidentStatistics>();
			foreach (
				AccidentsStatistics chunk in
				statisticsChunks.Select(item => item as AccidentsStatistics)
				    .Where(item => item != null)
				    .Where(item => item.Accidents != null && item.Accidents.Length != 0))
			{
				statistics.AddRange(chunk.Accidents);
			}

			var storage = new Dictionary<uint, AccidentStatistics>();
			var result = new List<AccidentStatistics>();
			foreach (AccidentStatistics accidentStatistics in statistics)
			{
				// The first record with a given number wins; later ones and null entries are
				// dropped, and if nothing remains the result holds an empty array.
				if (accidentStatistics != null && !storage.ContainsKey(accidentStatistics.AccidentNumber))
				{
					storage[accidentStatistics.AccidentNumber] = accidentStatistics;
					result.Add(accidentStatistics);
				}
			}

			return new AccidentsStatistics(result.ToArray());
		}

		#endregion
	}
}
