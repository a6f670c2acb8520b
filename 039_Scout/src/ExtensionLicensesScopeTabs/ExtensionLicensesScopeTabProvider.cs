/*
 * Builds the descriptor for a licenses scope tab. It creates a view model from the context's
 * `GetAllScopes`, a matching view and three toolbar buttons, then joins them with a localized
 * caption. The buttons take their commands from the view model instance passed in, so the view
 * model and buttons must come from the same call.
 */
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;

namespace ExtensionLicensesScopeTabs
{
    internal class ExtensionLicensesScopeTabProvider : IScopeTabProvider
    {
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext context)
        {
            // A null context yields a null descriptor instead of an exception, so callers must
            // handle a null result.
            if (context == null)
            {
                return null;
            }

            var viewModel = new ExtensionLicensesViewModel(context.GetAllScopes);
            var view = new ExtensionLicensesView();

            var buttons = CreateButtons(viewModel);

            return new ScopeTabDescriptor(GetCaption(), view, viewModel, buttons);
        }

        private static ScopeTabButtonDescriptor[] CreateButtons(ExtensionLicensesViewModel viewModel)
        {
            // The buttons appear as Edit, Share, Refresh. Each one pairs a localized tooltip with
            // a command and an icon.
            ScopeTabButtonDescriptor[] buttons =
            {
                new ScopeTabButtonDescriptor(Resources.MainView_EditCommandTooltip, viewModel.EditCommand, ImageProvider.EditIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_ShareCommandTooltip, viewModel.ShareCommand, ImageProvider.ShareIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_RefreshCommandTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon),
            };
            return buttons;
        }

        private static string GetCaption()
        {
            return Resources.MainView_LicensesRadPaneName;
        }
    }
}
