/*
 * Code-behind for a user control that loads its XAML and exposes its DataContext as a typed
 * finish-page view model, returning null for other types.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
    public partial class EmployeeBindingFinishPageView : UserControl
    {
        public EmployeeBindingFinishPageView()
        {
            InitializeComponent();
        }

        public EmployeeBindingFinishPageViewModel ViewModel
        {
            get { return DataContext as EmployeeBindingFinishPageViewModel; }
            set { DataContext = value; }
        }
    }
}
