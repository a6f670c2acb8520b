/*
 * Supplies the terminals tab to the scope tab host. Each call to CreateDescriptor builds a new
 * view model, its view and eleven toolbar buttons bound to that view model's commands, and returns
 * them together with the tab name. The time zone list is loaded once, when the provider is
 * constructed, and the same array is handed to every view model the provider creates.
 */
using System.Linq;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;

namespace TerminalScopeTabs
{
	class TerminalScopeTabProvider : IScopeTabProvider
	{
		private readonly CoreScopeContext context;
		/// <summary>
		/// Filled once in the constructor and shared by all tabs from this provider, so the zone
		/// list is not fetched from TimeZoneController each time a tab is created.
		/// </summary>
		private readonly OlsonTimeZoneViewModel[] timeZones;

		public TerminalScopeTabProvider(CoreScopeContext context)
		{
			this.context = context;
			timeZones = LoadTimeZones();
		}

		public ScopeTabDescriptor CreateDescriptor(IScopeTabContext tabContext)
		{
			// Without a tab context no tab is made, and the caller gets null instead of a
			// descriptor.
			if (tabContext == null)
			{
				return null;
			}

			// The tab context's GetAllUnitTypes and GetAllScopes methods are passed as delegates,
			// so the view model can call them when it needs those lists rather than getting fixed
			// copies now.
			var viewModel = new TerminalTabViewModel(context, tabContext.GetAllUnitTypes, tabContext.GetAllScopes, timeZones);
			var view = new TerminalTabView();
			// The buttons are bound to this view model's commands, so each tab's toolbar works on
			// its own view model.
			var buttons = CreateButtons(viewModel);
			return new ScopeTabDescriptor(GetTabName(), view, viewModel, buttons);
		}

		private static ScopeTabButtonDescriptor[] CreateButtons(TerminalTabViewModel viewModel)
		{
			// The array order is the order of the buttons, from Add through Export; each pairs a
			// tooltip, a command and an icon.
			return new[]
			{
				new ScopeTabButtonDescriptor(
					Resources.MainView_AddCommandTooltip,
					viewModel.AddCommand,
					ImageProvider.AddIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_AddGroupCommandTooltip,
					viewModel.AddGroupCommand,
					ImageProvider.AddGroupIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_DeleteCommandTooltip,
					viewModel.DeleteCommand,
					ImageProvider.DeleteIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_EditCommandTooltip,
					viewModel.EditCommand,
					ImageProvider.EditIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_EditManyCommandTooltip,
					viewModel.EditManyCommand,
					ImageProvider.EditManyIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_ShareCommandTooltip,
					viewModel.ShareCommand,
					ImageProvider.ShareIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_MoveCommandTooltip,
					viewModel.MoveCommand,
					ImageProvider.MoveIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_AssignTerminalsToCompanyCommandTooltip,
					viewModel.AssignTerminalsToCompanyCommand,
					ImageProvider.AssignmentIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_DownloadTerminalsProfilesCommandTooltip,
					viewModel.DownloadTerminalsProfilesCommand,
					ImageProvider.OpenFileIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_RefreshCommandTooltip,
					viewModel.RefreshCommand,
					ImageProvider.RefreshIcon),
				new ScopeTabButtonDescriptor(
					Resources.MainView_ExportTerminalsToXls,
					viewModel.ExportTerminalsToXlsCommand,
					ImageProvider.ExportToXlsIcon)
			};
		}

		private static string GetTabName()
		{
			return Resources.MainView_TerminalsRadPaneName;
		}

		private static OlsonTimeZoneViewModel[] LoadTimeZones()
		{
			var zones = TimeZoneController.Instance.GetTimeZones();
			var result = zones.Select(stz => new OlsonTimeZoneViewModel(stz)).ToList();
			// An extra entry built from null is added after all real zones, so it always appears
			// last in the list.
			result.Add(new OlsonTimeZoneViewModel(null));
			return result.ToArray();
		}
	}
}
