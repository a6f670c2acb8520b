using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Контейнер, в котором передача по HTTP информация об обновляемой регламентной задаче
	/// </summary>
	public sealed class ScheduledReportUpdateTaskRequestV2
	{
		/// <summary>
		/// Version 2 of the update request; the mail text fields are named MailCustomText here,
		/// unlike CustomMailBody in the create request.
		/// </summary>
		public ScheduledReportUpdateTaskRequestV2(
			int id,
			string name,
			string mailCustomText,
			bool useMailCustomText,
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
			Id = id;
			Name = name;
			MailCustomText = mailCustomText;
			UseMailCustomText = useMailCustomText;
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
        /// Id регламентной задачи
        /// </summary>
		public int Id { get; private set; }

        /// <summary>
        /// Имя регламентной задачи
        /// </summary>
		public string Name { get; private set; }

        /// <summary>
        /// Пользовательское сообщение
        /// </summary>
		public string MailCustomText { get; private set; }
		
        /// <summary>
        /// Сообщение пользователя с флагом использования
        /// </summary>
		public bool UseMailCustomText { get; private set; }

        /// <summary>
        /// Шаблон письма
        /// </summary>
        public Guid? CustomMailTemplateId { get; set; } 

        /// <summary>
        /// Обобщённая информация о целях рассылки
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
        /// культура запроса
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
		/// Lifts an old update request: mail text is empty, not used, and no mail template is set.
		/// </summary>
		public static ScheduledReportUpdateTaskRequestV2 ConvertToV2(ScheduledReportUpdateTaskRequest convertingRequest)
		{
			return new ScheduledReportUpdateTaskRequestV2(
				convertingRequest.Id,
				convertingRequest.Name,
				string.Empty,		// MailCustomText for old format
				false,				// UseMailCustomText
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
