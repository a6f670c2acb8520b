/*
 * Holds the result of navigation validation over a track: the number of valid points, the number
 * of invalid points, and the points themselves.
 */
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snv
{
    /// <summary>
    /// Представляет статистику валидации спутниковой навигации.
    /// </summary>
    public class NavigationValidationStatistics : IStatistics
    {
        public NavigationValidationStatistics() { }

        public NavigationValidationStatistics(int validPointsCount, int invalidPointsCount, NavigationPoint[] points)
        {
            ValidPointsCount = validPointsCount;
            InvalidPointsCount = invalidPointsCount;
            Points = points;
        }

        /// <summary>
        /// The counts are kept apart from Points, and the aggregator sums them even for chunks that
        /// carry no points.
        /// </summary>
        public int ValidPointsCount { get; set; }
        public int InvalidPointsCount { get; set; }
        public NavigationPoint[] Points { get; set; }
    }
}
