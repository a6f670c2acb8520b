/*
 * Builds the scope tab for report templates. It wires a ReportsTabViewModel to the template and
 * unit repositories, a Stimulsoft designer service and a statistics service. It pairs the view
 * model with a new tab view and four toolbar buttons bound to the view model's commands.
 */
namespace Scout.Plugins.Core.Client.Manager.Reports
{
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Repositories;
    using Scout.Plugins.Core.Client.Capabilities;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Stimulsoft;
    using Scout.Plugins.Core.Reports.Stimulsoft;
    using Scout.Plugins.Core.Reports.Stimulsoft.Services;
    using Scout.Plugins.Core.Reports;
    using Scout.Plugins.Core.Reports.CustomReports.Template;
    using Scout.Plugins.Core.Units;
    using Scout.Plugins.Core.Reports.Templates;
    using Scout.Platform.Metadata.SupportedServices;

    /// <summary>
    /// Provides an implementation of <see cref="IScopeTabProvider" /> interface
    /// that allows to work with reports templates within the context of currently selected scope.
    /// </summary>
    public class ReportsTabProvider : IScopeTabProvider
    {
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext context)
        {
            // With no context there is no scope source, so no tab descriptor is produced.
            if (context == null)
            {
                return null;
            }

            // Blocks synchronously until the supported-services capabilities are fetched, because
            // the statistics service needs the OData address from them.
            var supportedServices = new SupportedServicesMetadataView(
                CapabilityModel.Instance.GetCapabilitiesAsync(SupportedServicesMetadataView.Key)
                .GetAwaiter().GetResult()
            );

            var viewModel = new ReportsTabViewModel(
                RepositoryController.Instance.GetRepository<IReportTemplatesRepository>(),
                RepositoryController.Instance.GetRepository<IUnitsRepository>(),
                new StimulsoftReportsDesignerService(new StimulsoftReportTemplateBuilder()),
                new CustomReportStatisticsService(supportedServices?.ODataServiceAddress),
                context.GetAllScopes
            );

            var view = new ReportTemplatesTabView();
            var buttons = GetScopeTabButtonDescriptors(viewModel);

            return new ScopeTabDescriptor(Resources.ReportsTabProvider_ReportsTemplate,
                view, viewModel, buttons);
        }

        private ScopeTabButtonDescriptor[] GetScopeTabButtonDescriptors(ReportsTabViewModel viewModel)
        {
            // Buttons appear in this order: add, delete, edit, refresh. Each reuses the matching
            // command from the same view model instance that the tab is bound to.
            return new ScopeTabButtonDescriptor[]
            {
                new ScopeTabButtonDescriptor(Resources.MainView_AddCommandTooltip, viewModel.AddCommand, ImageProvider.AddIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_DeleteCommandTooltip, viewModel.DeleteCommand, ImageProvider.DeleteIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_EditCommandTooltip, viewModel.EditCommand, ImageProvider.EditIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_RefreshButtonTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon)
            };
        }
    }
}
