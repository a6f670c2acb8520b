using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Объект передачи шаблона настроек отчёта.
    /// </summary>
    public sealed class ReportSettingsTemplateDto
    {
        /// <summary>
        /// Шаблон настроек отчёта.
        /// </summary>
        public ReportSettingsTemplate Template;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="template">Шаблон настроек отчёта.</param>
        public ReportSettingsTemplateDto(ReportSettingsTemplate template)
        {
            // The template is stored as given. The field is public and writable, so it can change
            // after construction.
            Template = template;
        }
    }
}
