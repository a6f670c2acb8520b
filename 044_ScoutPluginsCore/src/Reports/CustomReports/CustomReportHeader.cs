using System;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    /// <summary>
    /// Заголовочная информация для кастомного отчета.
    /// </summary>
    public class CustomReportHeader
    {
        /// <summary>
        /// Дата и время начала периода расчета данных отчетным алгоритмом.
        /// </summary>
        public DateTime BeginDateTime { get; set; }

        /// <summary>
        /// Дата и время окончания периода расчета данных отчетным алгоритмом.
        /// </summary>
        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// Логин пользователя, от имени которого выполняется отчет.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Часовой пояс, в котором отображаются данные.
        /// </summary>
        public TimeSpan Timezone { get; set; }
    }
}
