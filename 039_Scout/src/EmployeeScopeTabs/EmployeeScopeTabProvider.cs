/*
 * Builds the descriptor for the employee scope tab: one new view model made from the context's
 * GetAllScopes, a new view, a header string from resources and a toolbar of seven buttons. Each
 * button pairs a resource tooltip and an icon with one command of the view model. The same view
 * model instance goes to both the descriptor and the buttons, so the buttons act on the state the
 * view shows.
 */
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Employees;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Properties = Scout.Plugins.Core.Client.Manager.Properties;

namespace EmployeeScopeTabs
{
    internal class EmployeeScopeTabProvider : IScopeTabProvider
    {
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext context)
        {
            // A null context gives a null descriptor instead of an exception, so the host must
            // handle a null result.
            if (context == null) return null;

            var viewModel = new EmployeeTabViewModel(context.GetAllScopes);
            var view = new EmployeeTabView();
            var buttons = GetButtons(viewModel);

            return new ScopeTabDescriptor(
                  GetTabHeader(),
                  view,
                  viewModel,
                  buttons);
        }

        /// <summary>
        /// The array order is the order in which the buttons reach the descriptor. Every button is
        /// bound to a command on the view model instance passed in.
        /// </summary>
        private static ScopeTabButtonDescriptor[] GetButtons(EmployeeTabViewModel viewModel)
        {
            return new[]
            {
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_AddEmployeeCommandTooltip, viewModel.AddCommand, ImageProvider.AddEmployeeIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_AddEmployeeGroupCommandTooltip, viewModel.AddGroupCommand, ImageProvider.AddEmployeeGroupIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_DeleteCommandTooltip, viewModel.DeleteCommand, ImageProvider.DeleteIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_EditCommandTooltip, viewModel.EditCommand, ImageProvider.EditIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_ShareCommandTooltip, viewModel.ShareCommand, ImageProvider.ShareIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_RefreshCommandTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon),
                new ScopeTabButtonDescriptor(Properties.Resources.MainView_ExportEmployeesToExcelCommandTooltip, viewModel.ExportToExcelCommand, ImageProvider.ExportToXlsIcon)
            };
        }

        /// <summary>
        /// The tab caption is read from the shared resource file and is not stored here.
        /// </summary>
        private static string GetTabHeader()
        {
            return Properties.Resources.MainView_DriversRadPaneName;
        }
    }
}
