/*
 * Supplies fixed metadata and editor hooks for the RFF report. One parameter view and one
 * interaction handler are created in the constructor and returned on every call, while a new
 * settings view is made on each request.
 */
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using Scout.Platform.Library.Collections;


namespace Scout.Explorer.Modules.Reports.CoreReports.Rff
{
    public class RffReportEditor : IReportMetadataProvider, IReportEditor
    {
        private readonly ReportMetadataView _parameters;

        private readonly RffInteractionHandler _interactionHandler;

        public RffReportEditor()
        {
            _interactionHandler = new RffInteractionHandler();

            // The editor, built with a null argument, serves only to produce the saved view
            // holding the two performance multipliers.
            _parameters = new ReportMetadataEditor(null)
            {
                RawDataPerformanceMultiplier = 3.0,
                ComputedDataPerformanceMultiplier = 0.4,
            }.Save();
        }

        public ReportMetadataView GetReportParameters(Scout.Platform.Library.PropertyContainer environmentData)
        {
            return _parameters;
        }

        public ReadOnlyList<ReportButton> GetToolbarButtons()
        {
            return new ReadOnlyList<ReportButton>();
        }

        public IReportSettingsView GetSettingsView()
        {
            return new RffSettingsView();
        }

        public IReportInteractionHandler GetInteractionHandler()
        {
            return _interactionHandler;
        }

        /// <summary>
        /// Every column set is accepted for every target type; the toolbar buttons are empty, there
        /// is no icon, and design mode is off.
        /// </summary>
        public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetType)
        {
            return true;
        }

        public Uri GetIconUri()
        {
            return null;
        }

        public bool IsDesignModeEnabled()
        {
            return false;
        }
    }
}
