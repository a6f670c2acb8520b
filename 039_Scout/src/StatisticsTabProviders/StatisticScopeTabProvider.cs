/*
 * Builds the statistics scope tab. It creates the view model over a firmware manager factory
 * backed by a firmware parser, then the view and two toolbar buttons, refresh and export to XLS.
 * These are packaged with a localized header into one descriptor.
 */
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Statistics;
using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;
using Scout.Plugins.Core.Client.Manager.Statistics.ViewModels;
using System.Windows;

namespace StatisticsTabProviders
{
    internal class StatisticScopeTabProvider : IScopeTabProvider
    {
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext context)
        {
            // A null context yields no descriptor rather than an exception, so callers must handle
            // null.
            if (context == null)
                return null;

            var viewModel = new StatisticTabViewModel(new ScoutFirmwareManagerFactory(new FirmwareParser()));
            var view = new StatisticTabView();
            // The buttons take their commands from the same view model instance that is placed in
            // the descriptor, so they act on that tab's state.
            var buttons = CreateButtons(viewModel);

            return new ScopeTabDescriptor(CreateScopeHeader(), view, viewModel, buttons);
        }

        private static ScopeTabButtonDescriptor[] CreateButtons(StatisticTabViewModel viewModel)
        {
            return new[]
                       {
                          new ScopeTabButtonDescriptor(Resources.MainView_RefreshCommandTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon),
                          new ScopeTabButtonDescriptor(Resources.MainView_ExportTerminalsToXls, viewModel.ExportToXlsCommand,
                                                     ImageProvider.ExportToXlsIcon),
                       };
        }

        private static string CreateScopeHeader()
        {
            return Resources.StatisticView_Statistics;
        }
    }
}
