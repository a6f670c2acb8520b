/*
 * Supplies the custom report type's editor pieces: a settings view built over whatever settings
 * list was last passed in, one shared interaction handler, and fixed answers for the icon, the
 * column check, the toolbar and design mode.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Reports.CustomReports
{
    public class CustomReportEditor : IReportEditor
    {
        private readonly CustomReportInteractionHandler _reportInteractionHandler;
        private List<ICustomReportSettings> _settings;

        public CustomReportEditor()
        {
            _reportInteractionHandler = new CustomReportInteractionHandler();
        }

        /// <summary>
        /// Each call builds a fresh view and view model; if AddSettings has not run yet, the null
        /// list is passed on and the view model falls back to an empty list.
        /// </summary>
        public IReportSettingsView GetSettingsView()
        {
            return new CustomReportSettingsView
            {
                Model = new CustomSettingsViewModel(_settings)
            };
        }

        public void AddSettings(List<ICustomReportSettings> customReportSettings)
        {
            _settings = customReportSettings ?? new List<ICustomReportSettings>();
        }

        public IReportInteractionHandler GetInteractionHandler()
        {
            return _reportInteractionHandler;
        }

        public Uri GetIconUri()
        {
            return null;
        }

        /// <summary>
        /// Accepts any column set for any target.
        /// </summary>
        public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetInfo)
        {
            return true;
        }

        public ReadOnlyList<ReportButton> GetToolbarButtons()
        {
            return new ReadOnlyList<ReportButton>();
        }

        public bool IsDesignModeEnabled()
        {
            return false;
        }
    }
}
