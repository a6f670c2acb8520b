namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  /// <summary>
  /// The terminal wizards' welcome page, shown by the profile wizard.
  /// </summary>
  public class WelcomePageView : EditManyWizard.WelcomePageView
  {
  }
}
