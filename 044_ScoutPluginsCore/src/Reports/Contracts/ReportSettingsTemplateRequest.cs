using System;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Запрос на получение шаблона настроек.
    /// </summary>
    public sealed class ReportSettingsTemplateRequest
    {
        /// <summary>
        /// Идентификатор типа отчёта.
        /// </summary>
        public readonly Guid ReportTypeId;

        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        public readonly Guid ReportSettingsTemplateId;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="reportTypeId">Идентификатор типа построения отчёта.</param>
        /// <param name="reportSettingsTemplateId">Идентификатор шаблона настроек.</param>
        public ReportSettingsTemplateRequest(Guid reportTypeId, Guid reportSettingsTemplateId)
        {
            // Both ids are written in this order, report type first. The template is looked up
            // within that report type.
            ReportTypeId = reportTypeId;
            ReportSettingsTemplateId = reportSettingsTemplateId;
        }
    }
}
