/*
 * Builds the users tab for the manager's scope tab host. The context given to the constructor is
 * kept and shared by every descriptor this provider creates. Each CreateDescriptor call makes a
 * new view model from that context and the tab context's GetAllScopes and GetAllPositions, plus a
 * new view and a set of toolbar buttons bound to that view model's commands. It returns all of
 * them in one descriptor under the localized tab name.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Users;

namespace Client.Manager.ScopeTabProviders
{
    internal class UsersTabProvider : IScopeTabProvider
    {
        /// <summary>
        /// Shared core context, passed unchanged to every UserTabViewModel this provider creates.
        /// </summary>
        private readonly CoreScopeContext _context;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UsersTabProvider(CoreScopeContext context)
        {
            _context = context;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext tabContext)
        {
            // A null tab context gives a null descriptor, not an exception, so callers must handle
            // a null result.
            if (tabContext == null)
            {
                return null;
            }
            var viewModel = new UserTabViewModel(_context, tabContext.GetAllScopes, tabContext.GetAllPositions);
            var view = new UserTabView();
            // The buttons take their commands from this same view model, so each button acts on
            // the state of this tab instance only.
            ScopeTabButtonDescriptor[] buttons = CreateButtons(viewModel);
            return new ScopeTabDescriptor(GetTabName(), view, viewModel, buttons);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ScopeTabButtonDescriptor[] CreateButtons(UserTabViewModel viewModel)
        {
            // Seven buttons, returned in this order: add, delete, edit, edit many, refresh, export
            // users, clone user. Each pairs a localized tooltip with a command and an icon.
            return new[]
            {
                new ScopeTabButtonDescriptor(Resources.MainView_AddCommandTooltip, viewModel.AddCommand, ImageProvider.AddIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_DeleteCommandTooltip, viewModel.DeleteCommand, ImageProvider.DeleteIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_EditCommandTooltip, viewModel.EditCommand, ImageProvider.EditIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_EditManyCommandTooltip, viewModel.EditManyCommand, ImageProvider.EditManyIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_RefreshCommandTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_ExportUsersCommandTooltip, viewModel.ExportUsersCommand, ImageProvider.ExportUsersIcon),
                new ScopeTabButtonDescriptor(Resources.MainView_CloneCommandTooltip, viewModel.CloneUserCommand, ImageProvider.CloneUserIcon)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetTabName()
        {
            // The tab caption comes from the localized resources.
            return Resources.MainView_UsersRadPaneName;
        }
    }
}
