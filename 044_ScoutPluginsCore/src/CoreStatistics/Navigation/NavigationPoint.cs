using System;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.CoreStatistics.Navigation
{
    /// <summary>
    /// Представляет локальный навигационный пункт с признаком валидности.
    /// </summary>
    public struct NavigationPoint
    {
        /// <summary>
        /// A value type carrying the recorder time, the navigation data and the validity flag of
        /// one point.
        /// </summary>
        public NavigationPoint(DateTime timestamp, Infrastructure.Geo.Navigation navigation, bool? isNavigationValid) : this()
        {
            Timestamp = timestamp;
            Navigation = navigation;
            IsNavigationValid = isNavigationValid;
        }

        /// <summary>
        /// Отметка времени регистратора, отобразившая момент фиксации точки.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Навигационные данные, находящиеся в точке.
        /// </summary>
        public Infrastructure.Geo.Navigation Navigation { get; private set; }

        /// <summary>
        /// Значение признака, указывающего, проходят ли данные навигации проверку на валидность.
        /// Если признак имеет значение <value>NULL</value>, то валидность по тем или иным причинам
        /// не проверялась.
        /// </summary>
        public bool? IsNavigationValid { get; private set; }
    }
}
