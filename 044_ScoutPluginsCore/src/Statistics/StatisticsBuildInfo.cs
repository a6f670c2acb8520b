using System;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Инфаормация по статистике
    /// </summary>
    public class StatisticsBuildInfo
    {
        /// <summary>
        /// Идентификатор статистики (уникален)
        /// </summary>
        public Guid StatisticsId { get; set; }

        /// <summary>
        /// Определение статистики
        /// </summary>
        public StatisticsDefinition StatisticsDefinition { get; set; }

        /// <summary>
        /// Создает экзепляр класса
        /// </summary>
        public StatisticsBuildInfo()
        {
        }

        /// <summary>
        /// Создает экзепляр класса
        /// </summary>
        /// <param name="statisticsId"></param>
        /// <param name="statisticsDefinition"></param>
        public StatisticsBuildInfo(Guid statisticsId, StatisticsDefinition statisticsDefinition)
            : this()
        {
            // The identifier is stored as given; its uniqueness is up to the caller.
            StatisticsId = statisticsId;
            // The definition may be null; it is not checked.
            StatisticsDefinition = statisticsDefinition;
        }
    }
}
