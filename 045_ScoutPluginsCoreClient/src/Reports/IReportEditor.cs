/*
 * A report editor contract. It supplies a settings view, an interaction handler, an icon, toolbar
 * buttons and a design-mode flag, and validates column editors against a report target.
 * IReportTargetTypeChangedHandler receives the column editors and target info when the target type
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Редактор отчета, необходимый для его задачи параметров и визуализации.
    /// </summary>
    public interface IReportEditor
    {
        IReportSettingsView GetSettingsView();
        IReportInteractionHandler GetInteractionHandler();

        Uri GetIconUri();
        bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetInfo);
        ReadOnlyList<ReportButton> GetToolbarButtons();
        bool IsDesignModeEnabled();
    }

    /// <summary>
    /// Обработчик изменения типа отчета
    /// </summary>
    public interface IReportTargetTypeChangedHandler
    {
        void OnReportTargetTypeChanged(IReportColumnEditor[] columns, ReportTargetInfo reportTargetInfo);
    }
}
