using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.Reports.CustomReports;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
    /// Класс описывает класс контроллера настроек отчетов.
    /// </summary>
    public class CustomReportStatisticsController
    {
        /// <summary>
        /// Thread-safe lazy creation, so the catalogue is built once even when first accessed from
        /// several threads.
        /// </summary>
        private static readonly Lazy<CustomReportStatisticsController> InstanceFactory =
            new Lazy<CustomReportStatisticsController>(() => new CustomReportStatisticsController(), true);

        /// <summary>
        /// Интерфейс для возвращения экземпляра контроллкра настроек отчетов.
        /// </summary>
        public static CustomReportStatisticsController Instance => InstanceFactory.Value;

        /// <summary>
        /// Описывает информацию настроек статистики.
        /// </summary>
        private readonly Dictionary<Guid, CustomStatisticsInfo> _statisticsInfo = new Dictionary<Guid, CustomStatisticsInfo>();

        /// <summary>
        /// Деволтный конструктор.
        /// </summary>
        private CustomReportStatisticsController()
        {
            // ShortName must match the data source name used in .mrt templates, because the
            // builder registers data and the reader matches components by this name.
            _statisticsInfo.Add(CoreStatisticsId.MovementAndParkings, new CustomStatisticsInfo() { StatisticTypeId = CoreStatisticsId.MovementAndParkings, ControllerName = "MovementAndParkingsStatistics", EndpointName = "movement-and-parkings-statistics", ShortName =  "Rmp"});
        }

        /// <summary>
        /// Интерфейс для получения статистических данных отчета.
        /// </summary>
        /// <param name="statisticTypeId">Идентификатор отчета.</param>
        /// <returns>Описание статистики для текущего отчета.</returns>
        public CustomStatisticsInfo GetStatisticInfo(Guid statisticTypeId)
        {
            // Unknown ids return null instead of throwing; callers skip those statistics.
            if (!_statisticsInfo.TryGetValue(statisticTypeId, out CustomStatisticsInfo info))
            {
                return null;
            }
            return info;
        }

        /// <summary>
        /// Метод для получения информации всех статистик.
        /// </summary>
        public CustomStatisticsInfo[] GetAllStatisticInfo()
        {
            // Dictionary enumeration order is not guaranteed, so it defines which statistic wins
            // an ambiguous substring match in the reader.
            return _statisticsInfo.Select(s => s.Value).ToArray();
        }

        /// <summary>
        /// Интерфейс для возвращения конфигурации кастомных отчетов для всех статистик.
        /// </summary>
        /// <returns>Список настроек отчетов.</returns>
        public List<ICustomReportSettings> GetAllStatisticsSettings()
        {
            var result = new List<ICustomReportSettings>
            {
                new MoveParkingSettingsDto()
            };
            return result;
        }
    }
}
