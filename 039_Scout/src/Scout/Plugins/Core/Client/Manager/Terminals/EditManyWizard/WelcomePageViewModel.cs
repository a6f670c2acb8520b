using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// First page of the terminal mass edit wizard: the terminals are already in the context, so
    /// it only says what follows.
    /// </summary>
    public class WelcomePageViewModel : WizardPageViewModelBase
    {
        public WelcomePageViewModel(TerminalsMassEditWizardContext context)
        {
            IsValid = context != null;
        }

        public string Header
        {
            get { return Resources.WelcomePageViewModel_PrepairedHeader; }
        }

        public string Comment
        {
            get { return Resources.WelcomePageViewModel_PrepairedComment; }
        }
    }
}
