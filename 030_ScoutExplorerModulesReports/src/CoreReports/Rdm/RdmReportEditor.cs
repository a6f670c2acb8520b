/*
 * Describes the RDM report to the report framework. Its metadata is built once with a raw-data
 * performance multiplier of 2, and it supplies no extra toolbar buttons, no icon and no design
 * mode. Column validation accepts every column set. One RdmInteractionHandler is created per
 * editor and returned on every request, so its track list is shared by all reports using this
 * editor.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Platform.Library.Collections;


namespace Scout.Explorer.Modules.Reports.CoreReports.Rdm
{
	public class RdmReportEditor : IReportMetadataProvider, IReportEditor
	{
		private readonly RdmInteractionHandler _interactionHandler;
		private readonly ReportMetadataView _parameters;

		public RdmReportEditor()
		{
			_interactionHandler = new RdmInteractionHandler();
			_parameters = new ReportMetadataEditor(null)
			              {
			                  RawDataPerformanceMultiplier = 2
			              }
				.Save();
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
			// A new settings view is created on every call.
			return new RdmSettingsView();
		}

		public IReportInteractionHandler GetInteractionHandler()
		{
			return _interactionHandler;
		}

		public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetType)
		{
			return true;
		}

        public Uri GetIconUri()
        {
            return null;
        }

        public bool IsDesignModeEnabled() { return false; }
	}
}
