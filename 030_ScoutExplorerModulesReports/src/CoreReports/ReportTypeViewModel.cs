/*
 * Describes one report type for display. The constructor reads the type id, title and description
 * from the descriptor's report description, takes the icon from the editor, and stores the
 * supplied templates, targets and data source types as properties. Every property except
 * CurrentDataSource is set only in the constructor. The tooltip and its visibility flag are
 * recomputed from the templates collection on each read, so they warn whenever a report type has
 * no templates.
 */
using Scout.Platform.Library.Collections;
namespace Scout.Explorer.Modules.Reports.CoreReports
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Scout.Explorer.Modules.Reports.Properties;
    using Scout.Explorer.Modules.Reports.Targets;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Reports;

    public sealed class ReportTypeViewModel : ViewModelBase
    {
        public ReportTypeViewModel(
            IReportDescriptor reportDescriptor, 
            IReportEditor reportEditor,
            IList<Templates.ReportTemplateViewModel> templates,
            IList<ReportTargetViewModel> reportTargets,
            IReadOnlyList<ReportDataSourceType> dataSourceTypes,
            ReportDataSourceType currentDataSource)
        {
            // Only the descriptor is checked here; a null editor just leaves IconUri null.
            if (reportDescriptor == null)
            {
                throw new ArgumentNullException("reportDescriptor");
            }

            ReportDescriptor = reportDescriptor;

            var reportDescription = reportDescriptor.GetReportDescription();
            // With no description, ReportTypeId stays Guid.Empty and Title, Description and
            // IconUri stay null.
            if (reportDescription != null)
            {
                ReportTypeId = reportDescription.ReportTypeId;
                Title = reportDescription.Title;
                Description = reportDescription.Description;
                IconUri = reportEditor != null ? reportEditor.GetIconUri() : null;
            }

            // The templates are copied into a new observable collection, so later changes to the
            // passed list do not show up here.
            Templates = new ObservableCollection<Templates.ReportTemplateViewModel>(templates);
            ReportTargets = new ReadOnlyList<ReportTargetViewModel>(reportTargets);
            DataSourceTypes = dataSourceTypes;
            CurrentDataSource = currentDataSource;
        }

        public IReadOnlyList<ReportDataSourceType> DataSourceTypes { get; private set; }

        public IReportDescriptor ReportDescriptor { get; private set; }

        public Guid ReportTypeId { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public Uri IconUri { get; private set; }

        public ObservableCollection<Templates.ReportTemplateViewModel> Templates { get; private set; }

        public ReadOnlyList<ReportTargetViewModel> ReportTargets { get; private set; }

        public ReportDataSourceType CurrentDataSource { get; set; }

        public string ReportTypeToolTip
        {
            get
            {
                return Templates == null || Templates.Count == 0
                    ? Resources.ReportTypeViewModel_ReportNameTooltip_TemplatesAreNotSet
                    : string.Empty;
            }
        }

        public bool ReportTypeToolTipVisible
        {
            get
            {
                // True whenever the tooltip is anything other than string.Empty, which here means
                // the templates collection is null or empty.
                return ReportTypeToolTip != string.Empty;
            }
        }
    }
}
