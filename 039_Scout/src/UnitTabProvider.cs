/*
 * Builds the Units scope tab. Each descriptor pairs a new UnitTabView with a new UnitTabViewModel.
 * That view model receives the shared core context, the Olson time zone list loaded once at
 * construction, and the unit-type and scope lookups taken from the tab context. Toolbar buttons
 * are bound to that view model's commands.
 */
using System.Collections.Generic;
using System.Linq;

using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Units;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.TimeZone;

internal class UnitTabProvider : IScopeTabProvider
{
    private readonly OlsonTimeZoneViewModel[] olsonTimeZones;
    private readonly CoreScopeContext coreContext;

    public UnitTabProvider( CoreScopeContext context )
    {
        this.coreContext = context;
        // Time zones are fetched once per provider, and the same array is handed to every view
        // model it creates.
        this.olsonTimeZones = GetOlsonTimeZones();
    }

    public ScopeTabDescriptor CreateDescriptor( IScopeTabContext context )
    {
        // Without a tab context there are no unit-type or scope lookups to pass on, so no tab is
        // created.
        if( context == null )
        {
            return null;
        }

        var vm = new UnitTabViewModel( this.coreContext, this.olsonTimeZones, context.GetAllUnitTypes, context.GetAllScopes );
        var view = new UnitTabView();
        var buttons = CreateButtons( vm );

        return new ScopeTabDescriptor( CreateTabName(), view, vm, buttons );
    }

    /// <summary>
    /// List order is toolbar order; each entry pairs a tooltip resource, a command on the view
    /// model and an icon.
    /// </summary>
    private static ScopeTabButtonDescriptor[] CreateButtons(UnitTabViewModel unitTabViewModel)
    {
        var buttons = new List<ScopeTabButtonDescriptor>
                      {
                          new ScopeTabButtonDescriptor( Resources.MainView_AddCommandTooltip, unitTabViewModel.AddCommand, ImageProvider.AddIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_DeleteCommandTooltip, unitTabViewModel.DeleteCommand, ImageProvider.DeleteIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_EditCommandTooltip, unitTabViewModel.EditCommand, ImageProvider.EditIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_EditManyCommandTooltip, unitTabViewModel.EditManyCommand, ImageProvider.EditManyIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_ShareCommandTooltip, unitTabViewModel.ShareCommand, ImageProvider.ShareIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_MoveCommandTooltip, unitTabViewModel.MoveCommand, ImageProvider.MoveIcon ),
                          new ScopeTabButtonDescriptor( Resources.MainView_RefreshCommandTooltip, unitTabViewModel.RefreshCommand, ImageProvider.RefreshIcon ),
                            new ScopeTabButtonDescriptor( Resources.MainView_ExportTerminalsToXls, unitTabViewModel.ExportTerminalsToXlsCommand, ImageProvider.ExportToXlsIcon)
                      };
        return buttons.ToArray();
    }

    private static string CreateTabName()
    {
        return Resources.MainView_UnitsRadPaneName;
    }

    private static OlsonTimeZoneViewModel[] GetOlsonTimeZones()
    {
        var timeZones = TimeZoneController.Instance.GetTimeZones().Select( stz => new OlsonTimeZoneViewModel( stz ) ).ToList();

        // An entry with no underlying zone is appended after all the controller's zones, so the
        // array holds one more item than the controller returned.
        timeZones.Add( new OlsonTimeZoneViewModel( null ) );
        return timeZones.ToArray();
    }
}
