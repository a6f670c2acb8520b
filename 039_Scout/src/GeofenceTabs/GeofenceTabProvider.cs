/*
 * Supplies the geofence-group tab for the scope manager. It builds a view model fed by the
 * context's scope lookup, a view, and toolbar buttons bound to that view model's commands. These
 * are packaged in a descriptor with the localized pane title. A null context yields null instead
 * of a descriptor.
 */
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Geofences;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;

namespace GeofenceTabs
{
    internal class GeofenceTabProvider : IScopeTabProvider
    {
        public ScopeTabDescriptor CreateDescriptor(IScopeTabContext context)
        {
            if (context == null)
                return null;
            // Passes the GetAllScopes method itself rather than its result, so scopes are fetched
            // whenever the view model calls it.
            var viewModel = new GeofenceTabViewModel(context.GetAllScopes);
            var view = new GeofenceTabView();
            var buttons = CreateButtons(viewModel);

            return new ScopeTabDescriptor(Resources.MainView_GeogroupsRadPaneName, view, viewModel, buttons);
        }

        private static ScopeTabButtonDescriptor[] CreateButtons(GeofenceTabViewModel viewModel)
        {
            // Six buttons in fixed order: add, delete, edit, refresh, import and export. Each
            // pairs a tooltip with its view-model command and icon.
            return new[]
                   {
                       new ScopeTabButtonDescriptor(Resources.MainView_AddCommandTooltip, viewModel.AddCommand, ImageProvider.AddIcon),
                       new ScopeTabButtonDescriptor(Resources.MainView_DeleteCommandTooltip, viewModel.DeleteCommand, ImageProvider.DeleteIcon),
                       new ScopeTabButtonDescriptor(Resources.MainView_EditCommandTooltip, viewModel.EditCommand, ImageProvider.EditIcon),
                       new ScopeTabButtonDescriptor(Resources.MainView_RefreshCommandTooltip, viewModel.RefreshCommand, ImageProvider.RefreshIcon),
                       new ScopeTabButtonDescriptor(Resources.MainView_ImportGeoZonesCommandTooltip, viewModel.ImportGeoZonesCommand, ImageProvider.ImportToDatabaseIcon),
                       new ScopeTabButtonDescriptor(Resources.MainView_ExportGeoZonesCommandTooltip, viewModel.ExportGeoZonesCommand, ImageProvider.ExportFromDatabaseIcon),
                   };
        }
    }
}
