using System.Collections.Generic;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// Profile page: takes the profile of one of the context's terminals from the server; that
  /// profile is the one written to the terminals chosen on the next page.
  /// </summary>
  public class DownloadProfilePageViewModel : WizardPageViewModelBase
  {
    private readonly WizardContext context;
    private TerminalViewModel selectedTerminal;
    private string profileText;

    public DownloadProfilePageViewModel(WizardContext context)
    {
      this.context = context;
      DownloadProfileCommand = new DelegateCommand(DownloadProfile, () => selectedTerminal != null && !IsBusy);
    }

    public DelegateCommand DownloadProfileCommand { get; private set; }

    public List<TerminalViewModel> Terminals
    {
      get { return context.Terminals; }
    }

    public TerminalViewModel SelectedTerminal
    {
      get { return selectedTerminal; }
      set
      {
        selectedTerminal = value;
        RaisePropertyChanged("SelectedTerminal");
        DownloadProfileCommand.RaiseCanExecuteChanged();
      }
    }

    public string ProfileText
    {
      get { return profileText; }
      set
      {
        profileText = value;
        RaisePropertyChanged("ProfileText");
      }
    }

    public override void OnInit()
    {
      IsValid = context.Profile != null;
    }

    private void DownloadProfile()
    {
      IsBusy = true;
      DownloadProfileCommand.RaiseCanExecuteChanged();
      UnitsModel.Instance.RequestTerminalProfile(new UnitViewModel(selectedTerminal.Terminal), profile =>
      {
        context.Profile = profile;
        ProfileText = profile == null
          ? Resources.DownloadProfilePageViewModel_GetTerminalProfile_CantParceProfileData
          : profile.IsDefault
            ? Resources.DownloadProfilePageViewModel_GetProfile_DefaultCheckedProfileText
            : Resources.DownloadProfilePageViewModel_GetProfile_ProfileCheckedText;
        IsValid = profile != null;
        IsBusy = false;
        DownloadProfileCommand.RaiseCanExecuteChanged();
      });
    }
  }
}
