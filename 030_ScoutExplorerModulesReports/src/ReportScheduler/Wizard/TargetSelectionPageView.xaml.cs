/*
 * Code-behind for the target selection page: it builds the XAML content and exposes its
 * DataContext typed as TargetSelectionPageViewModel, which is null for any other context.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class TargetSelectionPageView : UserControl
    {
        public TargetSelectionPageView()
        {
            InitializeComponent();
        }

        public TargetSelectionPageViewModel ViewModel
        {
            get { return DataContext as TargetSelectionPageViewModel; }
            set { DataContext = value; }
        }
    }
}
