using System;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Информация о шаблоне настроек отчёта.
    /// </summary>
    public sealed class ReportSettingsTemplateInfo
    {
        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        public readonly Guid Id;
        
        /// <summary>
        /// Человекопонятное название шаблона.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="id">Идентификатор шаблона.</param>
        /// <param name="name">Название шаблона.</param>
        public ReportSettingsTemplateInfo(Guid id, string name)
        {
            // Only the id and name are kept. That is enough to list templates without transferring
            // their settings.
            Id = id;
            Name = name;
        }
    }
}
