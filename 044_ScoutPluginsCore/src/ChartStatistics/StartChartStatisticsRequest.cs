using Scout.Infrastructure;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.ChartStatistics
{
    /// <summary>
    /// Запрос на запуск получения статистики для графиков
    /// </summary>
    public sealed class StartChartStatisticsRequest
    {
        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="unitId">Идентификатор юнита</param>
        /// <param name="period">Интервал времени</param>
        /// <param name="sensorDefinitions">Определения запрашиваемых сенсоров</param>
        public StartChartStatisticsRequest(int unitId, DateTimeRange period, SensorDefinition[] sensorDefinitions)
        {
            // unitId and period are stored without any check.
            UnitId = unitId;
            Period = period;
            // A null array becomes an empty one, so SensorDefinitions is never null. A non-null
            // array is stored as the same reference.
            SensorDefinitions = sensorDefinitions ?? new SensorDefinition[0];
        }

        /// <summary>
        /// Идентификатор юнита
        /// </summary>
        public readonly int UnitId;

        /// <summary>
        /// Интервал времени
        /// </summary>
        public readonly DateTimeRange Period;

        /// <summary>
        /// Массив определений запрашиваемых сенсоров
        /// </summary>
        public readonly SensorDefinition[] SensorDefinitions;
    }
}
