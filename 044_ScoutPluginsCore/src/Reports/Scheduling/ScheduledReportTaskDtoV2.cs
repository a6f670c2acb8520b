using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Контейнер, в котором передача по HTTP информация о регламентной задаче
	/// </summary>
	public sealed class ScheduledReportTaskDtoV2
	{
		/// <summary>
		/// Version 2 of the task adds custom mail body, its use flag and a mail template id.
		/// </summary>
		public ScheduledReportTaskDtoV2(
			int id, 
			string name,
			string customMailBody,
			bool useCustomMailBody,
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
			string customTimezoneOlsonId,
			Guid? customMailTemplateId)
		{
			Id = id;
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
			AccountId = accountId;
			OutputFormat = outputFormat;
		    CustomMailTemplateId = customMailTemplateId;
		}

		/// <summary>
		/// The form the reports service lists tasks in: the creator's uid comes before the mail
		/// template id.
		/// </summary>
		public ScheduledReportTaskDtoV2(int id, string name, string customMailBody, bool useCustomMailBody, int accountId,
			ScheduledReportTargetCollectionDto reportTargets, IReadOnlyList<ScheduledReportSettingsTemplateData> templates,
			SchedulingPeriod schedulingPeriod, ISchedulingPeriodSettings timeSettings, ReportRenderFormat outputFormat,
			IReadOnlyList<string> eMails, IReadOnlyList<string> blindCopyEMails, string customCultureName,
			string customUiCultureName, string customTimezoneOlsonId, string creatorUid, Guid? customMailTemplateId)
			: this(id, name, customMailBody, useCustomMailBody, accountId, reportTargets, templates, schedulingPeriod, timeSettings,
				outputFormat, eMails, blindCopyEMails, customCultureName, customUiCultureName, customTimezoneOlsonId, customMailTemplateId)
		{
			CreatorUid = creatorUid;
		}

		/// <summary>
		/// Lifts an old task to version 2 with an empty mail body, the use flag off and no mail
		/// template.
		/// </summary>
		public static ScheduledReportTaskDtoV2 ConvertToV2(ScheduledReportTaskDto convertingDto)
		{
			return new ScheduledReportTaskDtoV2(
				convertingDto.Id,
				convertingDto.Name,
				string.Empty,		// old custom text
				false,				// use custom text
				convertingDto.AccountId,
				convertingDto.ReportTargets,
				convertingDto.Templates,
				convertingDto.SchedulingPeriod,
				convertingDto.TimeSettings,
				convertingDto.OutputFormat,
				convertingDto.EMails,
				convertingDto.BlindCopyEMails,
				convertingDto.CustomCultureName,
				convertingDto.CustomUiCultureName,
				convertingDto.CustomTimezoneOlsonId,
		        default(Guid?));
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
		/// Тело письма
		/// </summary>
		public string CustomMailBody { get; private set; }

        /// <summary>
        /// шаблон письма
        /// </summary>
        public Guid? CustomMailTemplateId { get; private set; } 

        /// <summary>
        /// Uid of the user who created the task.
        /// </summary>
        public string CreatorUid { get; private set; }

		/// <summary>
		/// Флаг использования тела письма
		/// </summary>
		public bool UseCustomMailBody { get; private set; }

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
