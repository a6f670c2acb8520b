/*
 * Code-behind for the assign wizard's welcome page that holds its AssignWelcomeViewModel as the
 * DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.AssignTerminalsToCompanyWizard
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }

        internal AssignWelcomePages.AssignWelcomeViewModel GetViewModel()
        {
            // Returns null when DataContext is unset or holds another type.
            return DataContext as AssignWelcomePages.AssignWelcomeViewModel;
        }

        internal void SetViewModel(AssignWelcomePages.AssignWelcomeViewModel value)
        {
            DataContext = value;
        }
    }
}
