/*
 * Combines navigation validation statistics from several track chunks into one object. The valid
 * and invalid counts are summed over every chunk of the right type. The points of the non-empty
 * chunks are joined in chunk order into an array whose size is found in a first pass.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snv
{
    /// <summary>
    /// Представляет класс для агрегирования статистики валидации спутниковой навигации.
    /// </summary>
    public class NavigationValidationStatisticsAggregator: IStatisticsAggregator
    {
        /// <summary>
        /// Возвращает агрегированную статстику.
        /// </summary>
        /// <param name="statisticsChunks">Части общей статистики.</param>
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if(statisticsChunks == null) { return null; }
            if(statisticsChunks.Count == 0) { return null; }
            // One chunk is returned as it is, with no copy made; a chunk of another type yields
            // null.
            if(statisticsChunks.Count == 1) { return statisticsChunks[0] as NavigationValidationStatistics; }

            var pointsCountSum = 0;
            var chunks = new List<NavigationValidationStatistics>(statisticsChunks.Count);
            
            var validPointsCount = 0;
            var invalidPointsCount = 0;

            foreach(var statistics in statisticsChunks)
            {
                var chunk = statistics as NavigationValidationStatistics;
                if (chunk == null) { continue; }

                // Counts are added before the points check, so a chunk with counts but no points
                // still adds to the totals. For example, chunks with counts 4/1 and 2/0 and with 5
                // and 0 points give 6/1 and 5 points.
                validPointsCount += chunk.ValidPointsCount;
                invalidPointsCount += chunk.InvalidPointsCount;
                
                if (chunk.Points == null || chunk.Points.Length == 0) { continue; }

                chunks.Add(chunk);
                pointsCountSum += chunk.Points.Length;
            }

            var points = new NavigationPoint[pointsCountSum];
            var index = 0;
            foreach (var chunk in chunks)
            {
                Array.Copy(chunk.Points, 0, points, index, chunk.Points.Length);
                index += chunk.Points.Length;
            }

            return new NavigationValidationStatistics(validPointsCount, invalidPointsCount, points);
        }
    }
}
