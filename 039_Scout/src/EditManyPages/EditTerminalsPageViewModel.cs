using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard;

namespace EditManyPages
{
    /// <summary>
    /// Terminals page of the terminal mass edit wizard: the chosen terminals are kept by device id.
    /// </summary>
    internal sealed class EditTerminalsPageViewModel : TerminalsSelectionPageViewModel<ScopeTerminalViewModel>
    {
        public EditTerminalsPageViewModel(TerminalsMassEditWizardContext context)
            : base(() => context.Terminals, terminal => terminal.IsSelected, (terminal, value) => terminal.IsSelected = value,
                terminal => terminal.Terminal != null && context.SelectedDeviceIds != null && context.SelectedDeviceIds.Contains(terminal.Terminal.DeviceId),
                selected => context.SelectedDeviceIds = new HashSet<DeviceId>(selected.Where(t => t.Terminal != null).Select(t => t.Terminal.DeviceId)))
        {
        }
    }
}
