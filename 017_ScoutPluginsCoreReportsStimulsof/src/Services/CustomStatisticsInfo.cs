using System;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
    /// Класс описывает параметры настроек статистик.
    /// </summary>
    public class CustomStatisticsInfo
    {
        /// <summary>
        /// Идентификатор типа статистики.
        /// </summary>
        public Guid StatisticTypeId { get; set; }

        /// <summary>
        /// Имя контроллера.
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// Тспользуется для формирования адреса запроса.
        /// </summary>
        public string EndpointName { get; set; }

        /// <summary>
        /// Имя, используемое в шаблоне .mrt
        /// </summary>
        public string ShortName { get; set; }
    }
}
