/*
 * A WPF user control whose ViewModel property reads and writes its DataContext, returning null
 * when the DataContext is not a DriverTokensViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    public partial class DriverTokensView : UserControl
    {
        public DriverTokensView()
        {
            InitializeComponent();
        }

        public DriverTokensViewModel ViewModel
        {
            get
            {
                return DataContext as DriverTokensViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
