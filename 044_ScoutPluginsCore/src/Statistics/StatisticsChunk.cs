using Scout.Infrastructure;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Фрагмент статистики
    /// </summary>
    public class StatisticsChunk
    {
        /// <summary>
        /// Номер фрагмента
        /// </summary>
        public int ChunkNumber { get; set; }

        /// <summary>
        /// Признак последнего фрагмента
        /// </summary>
        public bool IsFinalChunk { get; set; }

        /// <summary>
        /// Период, за который построен фрагмент
        /// </summary>
        public DateTimeRange Period { get; set; }

        /// <summary>
        /// Результаты статистики
        /// </summary>
        public StatisticsResult[] Statistics { get; set; }
    }
}
