using System.Windows.Controls;
using ScopeSearchWizard;

namespace Scout.Plugins.Core.Client.Manager.Terminals.AssignTerminalsToCompanyWizard
{
    /// <summary>
    /// Interaction logic for SelectScopePageView.xaml
    /// </summary>
    public partial class SelectScopePageView : UserControl
    {
        public SelectScopePageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or holds another type.
        /// </summary>
        internal SharedScopeSelectionPage GetViewModel()
        {
            return DataContext as SharedScopeSelectionPage;
        }

        internal void SetViewModel(SharedScopeSelectionPage value)
        {
            DataContext = value;
        }
    }
}
