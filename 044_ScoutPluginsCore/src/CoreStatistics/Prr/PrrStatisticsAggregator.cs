using System.Collections.Generic;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	/// <summary>
	/// Создает статистику по данныи периодов, накопленных во время обработки чанков данных.
	/// </summary>
	public class PrrStatisticsAggregator : IStatisticsAggregator
	{
		/// <summary>
		/// Returns null for a null or empty chunk list; otherwise it folds the chunks left to right
		/// and returns a new instance.
		/// </summary>
		public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
		{
			if (statisticsChunks == null || statisticsChunks.Count == 0)
			{
				return null;
			}

			PrrStatisticOnRoad aggregatedStat = statisticsChunks[0] as PrrStatisticOnRoad;

			for (int i = 1; i < statisticsChunks.Count; i++)
			{
				// A chunk that is not a PrrStatisticOnRoad becomes null here, and the pairwise
				// step then keeps the other side.
				aggregatedStat = Aggregate(aggregatedStat, statisticsChunks[i] as PrrStatisticOnRoad);
			}

			return Clone(aggregatedStat);
		}


		/// <summary>
		/// When one side is null the other side is returned unchanged; when both are present the
		/// result is a fresh object with default values.
		/// </summary>
		private PrrStatisticOnRoad Aggregate(PrrStatisticOnRoad stat1, PrrStatisticOnRoad stat2)
		{
			if (stat1 == null || stat2 == null)
			{
				return stat1 ?? stat2;
			}

			return new PrrStatisticOnRoad();
		}

		/// <summary>
		/// A null input stays null, so an all-null fold yields null.
		/// </summary>
		private PrrStatisticOnRoad Clone(PrrStatisticOnRoad stat)
		{
			if (stat == null)
			{
				return null;
			}

			return new PrrStatisticOnRoad();
		}
	}
}
