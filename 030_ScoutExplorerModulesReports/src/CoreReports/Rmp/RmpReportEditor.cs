/*
 * Describes the Rmp report kind to the report framework. It builds one metadata view, with
 * raw-data multiplier 1 and computed-data multiplier 0.2, and returns it for every request. It
 * creates a fresh RmpReportSettingsView on each call and routes interactions to its own
 * RmpInteractionHandler. There are no toolbar buttons, no icon and no design mode, and every
 * column set passes validation.
 */
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;

using System;
using System.Collections.Generic;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmp
{
    public class RmpReportEditor : IReportMetadataProvider, IReportEditor
    {
        private readonly ReportMetadataView _parameters;
        private readonly RmpInteractionHandler _interactionHandler;

        public RmpReportEditor()
        {
            _interactionHandler = new RmpInteractionHandler();

            _parameters = new ReportMetadataEditor()
            {
                RawDataPerformanceMultiplier = 1,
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
            return new RmpReportSettingsView();
        }

        /// <summary>
        /// The same handler instance serves every report of this editor, and the handler tells
        /// their tracks apart by report id.
        /// </summary>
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
