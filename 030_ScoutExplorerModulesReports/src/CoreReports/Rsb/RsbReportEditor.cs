/*
 * Supplies the editor and metadata hooks for the Rsb report with fixed answers: one parameters
 * object built in the constructor, an empty toolbar, a fresh settings view per call, no
 * interaction handler, no icon and no design mode. Every column set is accepted.
 */
using Scout.Platform.Library.Collections;
namespace Scout.Explorer.Modules.Reports.CoreReports.Rsb
{
    using System;
    using System.Collections.Generic;
    using Scout.Platform.Library;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Client.Reports.Metadata;
    using Scout.Plugins.Core.Reports.Targets;

    public class RsbReportEditor : IReportMetadataProvider, IReportEditor
    {
        private readonly ReportMetadataView _parameters;

        public RsbReportEditor()
        {
            // Built once and saved straight away, with a raw data multiplier of 1 and a computed
            // data multiplier of 0.1; every caller of GetReportParameters receives this same
            // instance.
            _parameters = new ReportMetadataEditor(null)
                {
                    RawDataPerformanceMultiplier = 1,
                    ComputedDataPerformanceMultiplier = 0.1
                }
                .Save();
        }

        /// <summary>
        /// The environment data is ignored, so the result does not vary with the caller's context.
        /// </summary>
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
            return new RsbReportSettingsView();
        }

        public IReportInteractionHandler GetInteractionHandler()
        {
            return null;
        }

        /// <summary>
        /// Accepts any columns for any target type.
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
