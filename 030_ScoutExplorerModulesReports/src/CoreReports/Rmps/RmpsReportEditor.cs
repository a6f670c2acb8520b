using System;
using System.Collections.Generic;
using Scout.Platform.Library;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmps
{
    /// <summary>
    /// Represents the Rmps report editor.
    /// </summary>
    public class RmpsReportEditor : IReportMetadataProvider, IReportEditor
    {
        /// <summary>
        /// Built once in the constructor and returned by every call to GetReportParameters, so all
        /// callers share this one metadata view.
        /// </summary>
        private readonly ReportMetadataView _parameters;

        /// <summary>
        /// One handler per editor; GetInteractionHandler always returns this same instance, so its
        /// lock is shared by all interactions on this editor.
        /// </summary>
        private readonly RmpsInteractionHandler _interactionHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="RmpsReportEditor" /> class.
        /// </summary>
        public RmpsReportEditor()
        {
            _interactionHandler = new RmpsInteractionHandler();
            // The editor is created with null and saved straight away, so the parameters are fixed
            // at construction and never depend on environment data.
            _parameters = new ReportMetadataEditor(null)
            {
                RawDataPerformanceMultiplier = 0.8,
                ComputedDataPerformanceMultiplier = 0.1
            }.Save();
        }

        /// <summary>
        /// Retrieves the report parameters.
        /// </summary>
        /// <param name="environmentData">The environment data.</param>
        /// <returns>
        /// A <see cref="ReportMetadataView" /> that represents the report parameters.
        /// </returns>
        public ReportMetadataView GetReportParameters(PropertyContainer environmentData)
        {
            // The environment data is ignored; every call gets the same instance built in the
            // constructor.
            return _parameters;
        }

        /// <summary>
        /// Retrieves a collection of report commands that should be displayed as buttons in the toolbar.
        /// </summary>
        /// <returns>
        /// A collection of report buttons.
        /// </returns>
        public ReadOnlyList<ReportButton> GetToolbarButtons()
        {
            // No toolbar commands; an empty list is returned rather than null.
            return new ReadOnlyList<ReportButton>();
        }

        /// <summary>
        /// Gets a view containing the report settings.
        /// </summary>
        /// <returns>A <see cref="IReportSettingsView" /> embedding the visual representation of the report settings.</returns>
        public IReportSettingsView GetSettingsView()
        {
            // A new view, with its own view model and default settings, is created on every call.
            return new RmpsReportSettingsView();
        }

        /// <summary>
        /// Retrieves the interaction handler that analyzes interactions sent by the report.
        /// </summary>
        /// <returns>
        /// A <see cref="IReportInteractionHandler" /> or <c>null</c> if the report does not support interactions.
        /// </returns>
        public IReportInteractionHandler GetInteractionHandler()
        {
            return _interactionHandler;
        }

        /// <summary>
        /// Determines whether the specified columns are valid.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <param name="reportTargetType">Type of the report target.</param>
        /// <returns><c>true</c> if the columns are valid, otherwise <c>false</c>.</returns>
        public bool ValidateColumns(IReadOnlyList<IReportColumnEditor> columns, ReportTargetInfo reportTargetType)
        {
            // No column check is made: any set of columns is accepted for any target type.
            return true;
        }

        /// <summary>
        /// Gets the URI of the icon displayed in the left-hand side of the toolbar.
        /// </summary>
        /// <returns>
        /// The URI of the icon or <c>null</c> if the icon is not set.
        /// </returns>
        public Uri GetIconUri()
        {
            // No toolbar icon is set for this report.
            return null;
        }
        /// <summary>
        /// Is Design Mode Enabled.
        /// </summary>
        /// <returns>Returns false if Design Mode Not Enabled.</returns>
        public bool IsDesignModeEnabled()
        {
            // Design mode is never offered for this report.
            return false;
        }

    }
}
