using System.Windows.Controls;
using AssignFinishPages;

namespace Scout.Plugins.Core.Client.Manager.Terminals.AssignTerminalsToCompanyWizard
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        public FinishPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or holds another type.
        /// </summary>
        internal AssignFinishViewModel GetViewModel()
        {
            return DataContext as AssignFinishViewModel;
        }

        internal void SetViewModel(AssignFinishViewModel value)
        {
            DataContext = value;
        }
    }
}
