/*
 * Acts as the editor and metadata provider for the Rfd report. Fixed performance multipliers are
 * built once in the constructor and returned on every parameter request. One toolbar button sends
 * every fuel event of the report's units to the map. Map work and its lifecycle go through a
 * single RfdInteractionHandler, so the handler that Init and Uninit start and stop is the one
 * GetInteractionHandler hands out. Column validation always succeeds, and no icon or design mode
 * is offered.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Platform.Library;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd
{
	[UsedImplicitly]
	public class RfdReportEditor : IReportMetadataProvider, IReportEditor
	{
		private readonly ReportMetadataView _parameters;
		private readonly RfdInteractionHandler _interactionHandler;

		public RfdReportEditor()
		{
			_interactionHandler = new RfdInteractionHandler();
			// The metadata is built and saved once, so every caller shares this one view.
			_parameters = new ReportMetadataEditor()
			{
				RawDataPerformanceMultiplier = 2.0,
				ComputedDataPerformanceMultiplier = 0.2
			}.Save();
		}

		public ReportMetadataView GetReportParameters(PropertyContainer environmentData)
		{
			// environmentData is ignored, so the parameters never vary by environment.
			return _parameters;
		}

		public ReadOnlyList<ReportButton> GetToolbarButtons()
		{
			// The click action and the enablement check both read the report from the interaction
			// context when they run.
			var showEventsInMap = new ReportButton(
				new System.Uri(@"/GUI;component/Images/GoogleMaps.png", System.UriKind.Relative),
				Resources.RffReportEditor_ShowAllEventsButtonTip,
				ShowEventsOnMap, CanShowEventsOnMap);
			return new ReadOnlyList<ReportButton>(new[] { showEventsInMap });

		}

		public void Init()
		{
			_interactionHandler.Init();
		}

		public void Uninit()
		{
			_interactionHandler.Uninit();
		}

		private void ShowEventsOnMap(ReportInteractionContext interactionContext)
		{
			var table = interactionContext.Report as RfdReport;
			var units = table?.Units;
			// A report that is not an RfdReport, or that has no units, does nothing.
			if (units == null || units.Length == 0)
			{
				return;
			}
			// Null units and units with null FuelEvents are skipped. For example, units with 3 and
			// 0 events plus a null unit yield 3 events.
			var fuelEvents = units.Where(unit => unit?.FuelEvents != null).SelectMany(unitReport => unitReport.FuelEvents);
			_interactionHandler.ShowEventsOnMap(interactionContext.ReportId, fuelEvents.ToArray());
		}

		private static bool CanShowEventsOnMap(ReportInteractionContext interactionContext)
		{
			var table = interactionContext.Report as RfdReport;
			var units = table?.Units;
			if (units == null || units.Length == 0)
			{
				return false;
			}

			var fuelEvents = units.Where(unit => unit?.FuelEvents != null).SelectMany(unit => unit.FuelEvents);
			// The button is enabled only when the same gathering that ShowEventsOnMap uses finds
			// at least one event.
			return fuelEvents.ToArray().Length != 0;
		}

		public IReportSettingsView GetSettingsView()
		{
			return new RfdReportSettingsView();
		}

		public IReportInteractionHandler GetInteractionHandler()
		{
			return _interactionHandler;
		}

		public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetType)
		{
			return true;
		}

		public System.Uri GetIconUri()
		{
			return null;
		}

		public bool IsDesignModeEnabled()
		{
			return false;
		}
	}
}
