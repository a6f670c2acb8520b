using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// The welcome page of the terminal wizards (the profile wizard's view derives from it).
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }

        public TerminalsWelcomePageViewModel ViewModel
        {
            get { return DataContext as TerminalsWelcomePageViewModel; }
            set { DataContext = value; }
        }
    }
}
