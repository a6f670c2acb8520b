using System;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Collects the values chosen on each wizard page. Only the target list that matches
    /// ReportTargetInfo is expected to be filled.
    /// </summary>
    public class SchedulerWizardState
    {
        // Target page
        public ReportTargetInfo ReportTargetInfo { get; set; } // Тип отчета
        public int[] SelectedUnitIds { get; set; } // Идентификаторы выбранных ТСов
        public int[] SelectedDriverIds { get; set; } // Идентификаторы выбранных водителей
        public int[] SelectedCompanyIds { get; set; } // Идентификаторы выбранных компаний
        public int[] SelectedEmployeesGroups { get; set; } // Идентификаторы выбранных групп сотрудников
        /// <summary>
        /// These id arrays may be null when their target kind was not chosen.
        /// </summary>
        public int[] SelectedScopesUnitsGroups { get; set; } // Идентификаторы выбранных групп областей наблюдения и ТСов

        // Report template page
        public ScheduledReportTemplateViewModel[] SelectedReportTemplates { get; set; } // Выбранные шаблона отчета

        // Time settings page
        public ISchedulingPeriodSettings SelectedTimeSettings { get; set; }

        // Render page
        public ReportRenderFormat SelectedRenderFormat { get; set; }

        // Mail settings page
        public string[] EMails { get; set; }
        /// <summary>
        /// Hidden addresses are kept apart from EMails, so they are not shown among the visible
        /// recipients.
        /// </summary>
        public string[] HiddenEmails { get; set; }
        public bool UseStandardMailBody { get; set; }
        /// <summary>
        /// MailBody only matters when UseStandardMailBody is false.
        /// </summary>
        public string MailBody { get; set; }

        // Selected template to render page
        public Guid? SelectedTemplateGuid { get; set; }
    }
}
