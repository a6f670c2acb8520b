using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Контейнер, в котором передача по HTTP информация о регламентной задаче
	/// </summary>
	public sealed class ScheduledReportTaskDto
	{
		/// <summary>
		/// Older task shape without mail body or mail template;
		/// ScheduledReportTaskDtoV2.ConvertToV2 lifts it.
		/// </summary>
		public ScheduledReportTaskDto(
			int id, 
			string name,
			int accountId,
			ScheduledReportTargetCollectionDto reportTargets, 
			IReadOnlyList<ScheduledReportSettingsTemplateData> templates, 
			SchedulingPeriod schedulingPeriod, 
			ISchedulingPeriodSettings timeSettings,
			ReportRenderFormat outputFormat,
			IReadOnlyList<string> eMails, 
			IReadOnlyList<string> blindCopyEMails, 
			string customCultureName,
			string customUiCultureName, 
			string customTimezoneOlsonId)
		{
			Id = id;
			Name = name;
			ReportTargets = reportTargets;
			EMails = eMails;
			BlindCopyEMails = blindCopyEMails;
			Templates = templates;
			TimeSettings = timeSettings;
			SchedulingPeriod = schedulingPeriod;
			CustomCultureName = customCultureName;
			CustomUiCultureName = customUiCultureName;
			CustomTimezoneOlsonId = customTimezoneOlsonId;
			AccountId = accountId;
			OutputFormat = outputFormat;
		}

        /// <summary>
        /// Id регламентной задачи
        /// </summary>
		public int Id { get; private set; }

        /// <summary>
        /// Имя регламентной задачи
        /// </summary>
		public string Name { get; private set; }

        /// <summary>
        /// Обобщённая информация о целях доставки регламентных отчётов
        /// </summary>
		public ScheduledReportTargetCollectionDto ReportTargets { get; private set; }

        /// <summary>
        /// Список email-адресов, по которым будет производиться рассылка
        /// </summary>
		public IReadOnlyList<string> EMails { get; private set; }

        /// <summary>
        /// Список email-адресов, по которым будет производиться рассылка, в виде скрытых копий для всех принимаюших
        /// </summary>
		public IReadOnlyList<string> BlindCopyEMails { get; private set; }
		
        /// <summary>
        /// Список описателей конструкторов шаблонов
        /// </summary>
		public IReadOnlyList<ScheduledReportSettingsTemplateData> Templates { get; private set; }
		
        /// <summary>
        /// Описатель времени построения региламентной задачи
        /// </summary>
		public ISchedulingPeriodSettings TimeSettings { get; private set; }
		
        /// <summary>
        /// Описатель регулярности регламентной задачи
        /// </summary>
		public SchedulingPeriod SchedulingPeriod { get; private set; }

        /// <summary>
        /// Культура запроса
        /// </summary>
		public string CustomCultureName { get; private set; }

        /// <summary>
        /// Культура интерфейса запроса
        /// </summary>
		public string CustomUiCultureName { get; private set; }

        /// <summary>
        /// Тайм-зона запроса
        /// </summary>
		public string CustomTimezoneOlsonId { get; private set; }

        /// <summary>
        /// ID текущего аккаунта
        /// </summary>
		public int AccountId { get; private set; }

        /// <summary>
        /// Формат выходного документа
        /// </summary>
		public ReportRenderFormat OutputFormat { get; private set; }
	}
}
