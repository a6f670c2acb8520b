using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    /// <summary>
    /// Представляет статистику фильтрации трека по атрибутам навигационных точек, включая валидацию спутниковой навигации.
    /// </summary>
    public class NavigationFiltrationStatistics : IStatistics
    {
        public NavigationFiltrationStatistics() { }

        /// <summary>
        /// The points array is stored as passed, without copying.
        /// </summary>
        public NavigationFiltrationStatistics(NavigationPoint[] points)
        {
            Points = points;
        }

        /// <summary>
        /// Возвращает или задает массив локальных навигационных пунктов.
        /// </summary>
        public NavigationPoint[] Points { get; set; }
    }
}
