using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Информация о регистрированном типе отчёта на сервере.
    /// </summary>
    public sealed class ReportInfoDto
    {
        /// <summary>
        /// Идентификатор типа отчёта.
        /// </summary>
        public readonly Guid ReportTypeId;

        /// <summary>
        /// Отображаемый заголовок.
        /// </summary>
        public readonly string Title;

        /// <summary>
        /// Описание.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Информация о доступных целях для построения отчёта.
        /// </summary>
        public readonly ReportTargetInfoCollection TargetInfo;
        
        /// <summary>
        /// Доступен ли отчёт для немедленного построения.
        /// </summary>
        public readonly bool IsAvailableForQuickBuild;

        /// <summary>
        /// Доступен ли отчёт для автоматического формирования по расписанию.
        /// </summary>
        public readonly bool IsAvailableForScheduling;

        /// <summary>
        /// Доступные источники данных.
        /// </summary>
        public readonly IReadOnlyList<ReportDataSourceType> AvailableDataSources;

        /// <summary>
        /// Типовой шаблон для построения отчёта или <c>null</c>, если построение отчёта с типовым шаблоном
        /// не предусмотрено дизайном отчёта.
        /// </summary>
        public readonly ReportSettingsTemplateInfo DefaultTemplate;

        /// <summary>
        /// Идентификатор шаблона настроек для ускоренного построения отчёта.
        /// </summary>
        public readonly Guid QuickBuildTemplateId;

        /// <summary>
        /// Пользовательские шаблоны настроек отчёта или <c>null</c>, если построение отчёта с пользовательским
        /// шаблоном не предусмотрено дизайном отчёта.
        /// </summary>
        public readonly IReadOnlyList<ReportSettingsTemplateInfo> UserTemplates;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="reportTypeId">Идентификатор типа построения отчёта.</param>
        /// <param name="title">Отображаемый заголовок.</param>
        /// <param name="description">Описание.</param>
        /// <param name="targetInfo">Информация о доступных целях для построения отчёта.</param>
        /// <param name="isAvailableForQuickBuild">Доступен ли отчёт для непосредственного построения.</param>
        /// <param name="isAvailableForScheduling">Доступен ли отчёт для автоматического формирования в планировщике.</param>
        /// <param name="availableDataSources">Доступные источники данных.</param>
        /// <param name="defaultTemplate">Типовой шаблон для построения отчёта или <c>null</c>, 
        /// если построение отчёта с типовым шаблоном не предусмотрено дизайном отчёта.</param>
        /// <param name="quickBuildTemplate">Идентификатор шаблона настроек для ускоренного построения отчёта.</param>
        /// <param name="userTemplates">Пользовательские шаблоны настроек отчёта или <c>null</c>, 
        /// если построение отчёта с пользовательским шаблоном не предусмотрено дизайном отчёта.</param>
        public ReportInfoDto(
            Guid reportTypeId,
            string title,
            string description,
            ReportTargetInfoCollection targetInfo,
            bool isAvailableForQuickBuild,
            bool isAvailableForScheduling,
            IReadOnlyList<ReportDataSourceType> availableDataSources,
            ReportSettingsTemplateInfo defaultTemplate,
            Guid quickBuildTemplate,
            IReadOnlyList<ReportSettingsTemplateInfo> userTemplates)
        {
            // Values are stored as given, without checks or copies. TargetInfo may be null, and is
            // then written with a null marker.
            ReportTypeId = reportTypeId;
            Title = title;
            Description = description;
            TargetInfo = targetInfo;
            IsAvailableForQuickBuild = isAvailableForQuickBuild;
            IsAvailableForScheduling = isAvailableForScheduling;
            // AvailableDataSources must not be null when this object is written, because it is
            // serialized without a null marker.
            AvailableDataSources = availableDataSources;
            // DefaultTemplate and UserTemplates may be null, which means that kind of template is
            // not offered for this report.
            DefaultTemplate = defaultTemplate;
            // QuickBuildTemplateId is a plain Guid and is always written, even when quick build is
            // unavailable.
            QuickBuildTemplateId = quickBuildTemplate;
            UserTemplates = userTemplates;
        }
    }
}
