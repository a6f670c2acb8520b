using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    /// <summary>
    /// First page of a terminal wizard whose terminals are already in the context: it only says
    /// what follows.
    /// </summary>
    public abstract class TerminalsWelcomePageViewModel : WizardPageViewModelBase
    {
        protected TerminalsWelcomePageViewModel(object context)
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
