/*
 * Merges navigation filtration statistics from separate parts of a track into one object by
 * joining their point arrays in chunk order. A first pass picks the usable chunks and sums their
 * lengths, so the result array is allocated once at its exact size. A second pass then copies each
 * chunk's points at the running offset.
 */
#region Usings

using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    /// <summary>
    /// Агрегатор результатов фильтрации навигационных точек.
    /// </summary>
    public class NavigationFiltrationStatisticsAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// Возвращает агрегированную статистику.
        /// </summary>
        /// <param name="statisticsChunks">Части общей статистики.</param>
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null) { return null; }
            if (statisticsChunks.Count == 0) { return null; }
            // A single chunk is returned as the same instance, with no copy made; a chunk of
            // another type yields null from the cast.
            if (statisticsChunks.Count == 1) { return statisticsChunks[0] as NavigationFiltrationStatistics; }

            var pointsCountSum = 0;
            var chunks = new List<NavigationFiltrationStatistics>(statisticsChunks.Count);

            foreach (var statistics in statisticsChunks)
            {
                var chunk = statistics as NavigationFiltrationStatistics;
                if (chunk == null || chunk.Points == null || chunk.Points.Length == 0) { continue; }

                chunks.Add(chunk);
                pointsCountSum += chunk.Points.Length;
            }

            // For example, chunks of 3, 0 and 2 points give a 5-element array filled at indexes
            // 0–2, then 3–4; with no usable chunk the array is empty, not null.
            var points = new NavigationPoint[pointsCountSum];
            var index = 0;
            foreach (var chunk in chunks)
            {
                Array.Copy(chunk.Points, 0, points, index, chunk.Points.Length);
                index += chunk.Points.Length;
            }

            return new NavigationFiltrationStatistics(points);
        }
    }
}
