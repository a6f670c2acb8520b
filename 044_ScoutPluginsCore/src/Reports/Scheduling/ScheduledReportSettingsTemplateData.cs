using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Settings;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Набор данных о шаблоне, который будет рендерится в планировщике
	/// </summary>
	public sealed class ScheduledReportSettingsTemplateData
	{
		/// <summary>
		/// Describes one template to be rendered by the scheduler, with its own culture and time
		/// zone.
		/// </summary>
		public ScheduledReportSettingsTemplateData(
			Guid id,
			Guid reportTypeId,
			string name,
			IReportSettings reportSettings,
			IReadOnlyList<ScheduledReportColumnData> reportColumns,
			ReportDataSourceType dataSourceType,
			string customCultureName, 
			string customUiCultureName, 
			string customTimezoneOlsonId)
		{
			Id = id;
			ReportTypeId = reportTypeId;
			Name = name;
			ReportSettings = reportSettings;
			// A null column list is replaced by an empty one, so ReportColumns is never null.
			ReportColumns = reportColumns ?? new ReadOnlyList<ScheduledReportColumnData>();
			CustomTimezoneOlsonId = customTimezoneOlsonId;
			CustomCultureName = customCultureName;
			CustomUiCultureName = customUiCultureName;
			DataSourceType = dataSourceType;
		}

        /// <summary>
        /// Id шаблона
        /// </summary>
		public Guid Id { get; private set; }

        /// <summary>
        /// Id тип отчёта
        /// </summary>
		public Guid ReportTypeId { get; private set; }

        /// <summary>
        /// Название шаблона
        /// </summary>
		public string Name { get; private set; }

        /// <summary>
        /// Настройки отчёта
        /// </summary>
		public IReportSettings ReportSettings { get; private set; }

        /// <summary>
        /// Список данных о колонках отчёта
        /// </summary>
		public IReadOnlyList<ScheduledReportColumnData> ReportColumns { get; private set; }

        /// <summary>
        /// Тайм-зона шаблона
        /// </summary>
		public string CustomTimezoneOlsonId { get; private set; }

        /// <summary>
        /// Культура шаблона
        /// </summary>
		public string CustomCultureName { get; private set; }

        /// <summary>
        /// Культура интерфейса шаблона
        /// </summary>
		public string CustomUiCultureName { get; private set; }

		/// <summary>
		/// Тип получения данных для подготовки отчета: заглушки или реальные данные
		/// </summary>
		public ReportDataSourceType DataSourceType { get; private set; }
	}
}
