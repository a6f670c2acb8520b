using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Reports.Scheduling
{

	/// <summary>
	/// Контейнер, в котором передача по HTTP информация о создаваемой регламентной задаче
	/// </summary>
	public sealed class ScheduledReportCreateTaskRequestV2
	{
		/// <summary>
		/// Version 2 of the create request adds custom mail body, its use flag and a mail template
		/// id.
		/// </summary>
		public ScheduledReportCreateTaskRequestV2(
			string name,
			string customMailBody,
			bool useCustomMailBody,
			ScheduledReportTargetCollectionDto reportTargets, 
			IReadOnlyList<ScheduledReportSettingsTemplateData> templates,
			SchedulingPeriod schedulingPeriod,
			ISchedulingPeriodSettings timeSettings,
			ReportRenderFormat outputFormat,
			IReadOnlyList<string> eMails,
			IReadOnlyList<string> blindCopyEMails,
			string customCultureName,
			string customUiCultureName,
			string customTimezoneOlsonId,
		    Guid? customMailTemplateId)
		{
			Name = name;
			CustomMailBody = customMailBody;
			UseCustomMailBody = useCustomMailBody;
			ReportTargets = reportTargets;
			EMails = eMails;
			BlindCopyEMails = blindCopyEMails;
			Templates = templates;
			TimeSettings = timeSettings;
			SchedulingPeriod = schedulingPeriod;
			CustomCultureName = customCultureName;
			CustomUiCultureName = customUiCultureName;
			CustomTimezoneOlsonId = customTimezoneOlsonId;
			OutputFormat = outputFormat;
		    CustomMailTemplateId = customMailTemplateId;
		}

        /// <summary>
        /// Имя регламентной задачи
        /// </summary>
		public string Name { get; private set; }

        /// <summary>
        /// Тело письма
        /// </summary>
		public string CustomMailBody { get; private set; }

        /// <summary>
        /// Use' mail body
        /// </summary>
        public bool UseCustomMailBody { get; private set; }

        /// <summary>
        /// Шаблон письма
        /// </summary>
        public Guid? CustomMailTemplateId { get; set; }

        /// <summary>
        /// Обобщённая информация о целях рассылки:
        /// Физ. адреса
        /// Подразделения
        /// Компании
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
        /// Формат выходного документа
        /// </summary>
		public ReportRenderFormat OutputFormat { get; private set; }

		/// <summary>
		/// Lifts an old create request to version 2: no custom mail body is used and no mail
		/// template is set, so old clients keep default mail text.
		/// </summary>
		public static ScheduledReportCreateTaskRequestV2 ConvertToV2(ScheduledReportCreateTaskRequest convertingRequest)
		{
			return new ScheduledReportCreateTaskRequestV2(
				convertingRequest.Name,
				string.Empty,		// % CustomMailBody
				false,				// % UseCustomMailBody
				convertingRequest.ReportTargets,
				convertingRequest.Templates,
				convertingRequest.SchedulingPeriod,
				convertingRequest.TimeSettings,
				convertingRequest.OutputFormat,
				convertingRequest.EMails,
				convertingRequest.BlindCopyEMails,
				convertingRequest.CustomCultureName,
				convertingRequest.CustomUiCultureName,
				convertingRequest.CustomTimezoneOlsonId,
			    default(Guid?));
		}
	}
}
