using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// State shared by the pages of the wizard that writes one profile to several terminals: the
  /// terminals offered, the profile chosen and the terminals chosen.
  /// </summary>
  public class WizardContext
  {
    private readonly Func<ScopeDto[]> getScopes;

    public WizardContext(Func<ScopeDto[]> getScopes)
    {
      this.getScopes = getScopes;
      SelectedTerminalIds = new int[0];
      InitiallySelectedTerminalIds = new int[0];
    }

    /// <summary>
    /// The terminals the user may write a profile to.
    /// </summary>
    public List<TerminalViewModel> Terminals { get; set; }

    /// <summary>
    /// The profile to write.
    /// </summary>
    public TerminalProfileDto Profile { get; set; }

    /// <summary>
    /// Ids of the terminals ticked on the terminals page.
    /// </summary>
    public int[] SelectedTerminalIds { get; private set; }

    /// <summary>
    /// Ids ticked when the terminals page is shown again.
    /// </summary>
    public int[] InitiallySelectedTerminalIds { get; set; }

    public ScopeDto[] GetScopes()
    {
      return getScopes?.Invoke() ?? new ScopeDto[0];
    }

    public void SetSelectedTerminalIds(IEnumerable<int> terminalIds)
    {
      SelectedTerminalIds = (terminalIds ?? new int[0]).Distinct().ToArray();
    }
  }
}
