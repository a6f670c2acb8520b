using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    /// <summary>
    /// Параметры статистики фильтрации проверки спутниковой навигации.
    /// </summary>
    public class NavigationFiltrationStatisticsSettings : IStatisticsSettings, IEquatable<NavigationFiltrationStatisticsSettings>
    {
        /// <summary>
        /// Возвращает или задает параметры фильтра по атрибуту валидности навигации.
        /// </summary>
        public NavigationValidationFilter NavigationValidationFilter { get; set; }

        /// <summary>
        /// Возвращает или задает параметры фильтра по типу периода трека, которому принадлежат точки трека.
        /// </summary>
        public TrackPeriodsFilter TrackPeriodsFilter { get; set; }

        /// <summary>
        /// Two settings are equal when both filters are equal, including both being null.
        /// </summary>
        public bool Equals(NavigationFiltrationStatisticsSettings other)
        {
            if (other == null) { return false; }
            // This comparison is by reference and serves as a shortcut before comparing the
            // filters.
            if (this == other) { return true; }
            return Equals(NavigationValidationFilter, other.NavigationValidationFilter) &&
                   Equals(TrackPeriodsFilter, other.TrackPeriodsFilter);
        }

        public bool Equals(IStatisticsSettings other)
        {
            return Equals(other as NavigationFiltrationStatisticsSettings);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NavigationFiltrationStatisticsSettings);
        }

        /// <summary>
        /// The hash combines both filters with a null filter counting as zero, so objects that are
        /// equal under Equals get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked { return ((NavigationValidationFilter != null ? NavigationValidationFilter.GetHashCode() : 0) * 397) ^ (TrackPeriodsFilter != null ? TrackPeriodsFilter.GetHashCode() : 0); }
        }
    }
}
