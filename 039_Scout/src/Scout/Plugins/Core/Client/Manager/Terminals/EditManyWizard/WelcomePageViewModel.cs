namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// First page of the terminal mass edit wizard.
    /// </summary>
    public class WelcomePageViewModel : TerminalsWelcomePageViewModel
    {
        public WelcomePageViewModel(TerminalsMassEditWizardContext context)
            : base(context)
        {
        }
    }
}
