/*
 * Describes the Rgv report kind to the report framework. The constructor builds one metadata view,
 * with raw-data multiplier 3 and computed-data multiplier 0.2, which every parameter request
 * returns. Interactions go to an RmpInteractionHandler owned by this editor instance, so Rgv
 * reports open unit tracks through the same tag handling as Rmp reports. There are no toolbar
 * buttons, no icon and no design mode, and any column set is accepted.
 */
using Scout.Explorer.Modules.Reports.CoreReports.Rmp;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.Client.Reports;

using System;
using System.Collections.Generic;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv
{
    public class RgvReportEditor : IReportMetadataProvider, IReportEditor
    {
        private readonly ReportMetadataView _parameters;
        private readonly RmpInteractionHandler _interactionHandler;

        public RgvReportEditor()
        {
            _interactionHandler = new RmpInteractionHandler();

            // Save turns the configured editor into a ReportMetadataView once, and that view is
            // shared by every later call.
            _parameters = new ReportMetadataEditor()
            {
                RawDataPerformanceMultiplier = 3,
                ComputedDataPerformanceMultiplier = 0.2
            }.Save();
        }

        /// <summary>
        /// The environment data is ignored, so every report of this kind gets identical parameters.
        /// </summary>
        public ReportMetadataView GetReportParameters(Platform.Library.PropertyContainer environmentData)
        {
            return _parameters;
        }

        public ReadOnlyList<ReportButton> GetToolbarButtons()
        {
            return new ReadOnlyList<ReportButton>();
        }

        public IReportSettingsView GetSettingsView()
        {
            // A new settings view is created on each call, so open reports do not share settings
            // controls.
            return new RgvReportSettingsView();
        }

        public IReportInteractionHandler GetInteractionHandler()
        {
            return _interactionHandler;
        }

        public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, Plugins.Core.Reports.Targets.ReportTargetInfo reportTargetType)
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
