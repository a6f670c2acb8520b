using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// Terminals page of the profile wizard: the chosen terminals are kept by terminal id.
  /// </summary>
  internal sealed class TerminalsPageViewModel : TerminalsSelectionPageViewModel<TerminalViewModel>
  {
    public TerminalsPageViewModel(WizardContext context)
      : base(() => context.Terminals, terminal => terminal.IsSelected, (terminal, value) => terminal.IsSelected = value,
          terminal => context.InitiallySelectedTerminalIds != null && context.InitiallySelectedTerminalIds.Contains(terminal.TerminalId),
          selected => context.SetSelectedTerminalIds(selected.Where(t => t.HasTerminal).Select(t => t.TerminalId)))
    {
    }
  }
}
