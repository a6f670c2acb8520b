using System.Collections.Generic;
using System.Linq;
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

			PrrStatistics aggregatedStat = statisticsChunks[0] as PrrStatistics;

			for (int i = 1; i < statisticsChunks.Count; i++)
			{
				// A chunk that is not a PrrStatistics becomes null here, and the pairwise
				// step then keeps the other side.
				aggregatedStat = Aggregate(aggregatedStat, statisticsChunks[i] as PrrStatistics);
			}

			return Clone(aggregatedStat);
		}


		/// <summary>
		/// When one side is null the other side is returned unchanged; when both are present the
		/// result holds the records of both, first then second, and has data if either has.
		/// </summary>
		private PrrStatistics Aggregate(PrrStatistics stat1, PrrStatistics stat2)
		{
			if (stat1 == null || stat2 == null)
			{
				return stat1 ?? stat2;
			}

			return new PrrStatistics((stat1.PrrStatisticOnRoad ?? new PrrStatisticOnRoad[0]).Concat(stat2.PrrStatisticOnRoad ?? new PrrStatisticOnRoad[0]).ToArray(),
				(stat1.PrrStatisticOnUnit ?? new PrrStatisticOnUnit[0]).Concat(stat2.PrrStatisticOnUnit ?? new PrrStatisticOnUnit[0]).ToArray(),
				stat1.HasData || stat2.HasData);
		}

		/// <summary>
		/// A null input stays null, so an all-null fold yields null.
		/// </summary>
		private PrrStatistics Clone(PrrStatistics stat)
		{
			if (stat == null)
			{
				return null;
			}

			return new PrrStatistics(stat.PrrStatisticOnRoad, stat.PrrStatisticOnUnit, stat.HasData);
		}
	}
}
