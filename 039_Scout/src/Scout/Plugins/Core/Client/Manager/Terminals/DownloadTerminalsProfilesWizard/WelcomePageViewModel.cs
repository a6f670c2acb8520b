namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// First page of the profile wizard.
  /// </summary>
  public class WelcomePageViewModel : TerminalsWelcomePageViewModel
  {
    public WelcomePageViewModel(WizardContext context)
      : base(context)
    {
    }
  }
}
