using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// Lists the context's terminals for selection, as the assign-terminals wizard's page does; valid
  /// only while at least one terminal is ticked.
  /// </summary>
  internal sealed class TerminalsPageViewModel : WizardPageViewModelBase
  {
    private readonly WizardContext context;
    private List<TerminalViewModel> terminals;
    private QueryableCollectionView filteredTerminals;

    public TerminalsPageViewModel(WizardContext context)
    {
      this.context = context;
      CheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(true));
      UncheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(false));
    }

    public DelegateCommand CheckAllTerminalsCommand { get; private set; }

    public DelegateCommand UncheckAllTerminalsCommand { get; private set; }

    public List<TerminalViewModel> Terminals
    {
      get { return terminals; }
    }

    public QueryableCollectionView FilteredTerminals
    {
      get { return filteredTerminals; }
    }

    public sealed override void OnInit()
    {
      // Re-entering the page with the same list keeps the current ticks.
      if (terminals == context.Terminals)
        return;

      if (terminals != null)
      {
        foreach (var terminal in terminals)
        {
          terminal.PropertyChanged -= OnTerminalPropertyChanged;
        }
      }

      terminals = context.Terminals;
      if (terminals != null)
      {
        var initiallySelected = new HashSet<int>(context.InitiallySelectedTerminalIds ?? new int[0]);
        foreach (var terminal in terminals)
        {
          terminal.PropertyChanged += OnTerminalPropertyChanged;
          if (initiallySelected.Contains(terminal.TerminalId))
          {
            terminal.IsSelected = true;
          }
        }

        IsValid = HasSelectedTerminals();
      }

      // Grid filtering and select-all act on the same items.
      filteredTerminals = new QueryableCollectionView(terminals ?? new List<TerminalViewModel>());
      RaisePropertyChanged("Terminals");
      RaisePropertyChanged("FilteredTerminals");
    }

    public bool HasSelectedTerminals()
    {
      return terminals != null && terminals.Any(item => item.IsSelected);
    }

    public override bool ApplyPageChanges()
    {
      context.SetSelectedTerminalIds(terminals == null
        ? new int[0]
        : terminals.Where(t => t.IsSelected && t.HasTerminal).Select(t => t.TerminalId));
      return true;
    }

    public override void Cancel()
    {
    }

    /// <summary>
    /// Walks the filtered view, so select-all and clear-all touch only rows matching the search.
    /// </summary>
    private void ToggleAllTerminalsCheckStatus(bool isChecked)
    {
      if (filteredTerminals == null)
        return;

      foreach (TerminalViewModel terminal in filteredTerminals)
      {
        terminal.IsSelected = isChecked;
      }
    }

    private void OnTerminalPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IsValid = HasSelectedTerminals();
    }
  }
}
