/*
 * Code-behind for a user control that loads its XAML and exposes its DataContext as a typed
 * binding-page view model, returning null otherwise.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
    public partial class EmployeeBindingPageView : UserControl
    {
        public EmployeeBindingPageView()
        {
            InitializeComponent();
        }

        public EmployeeBindingPageViewModel ViewModel
        {
            get { return DataContext as EmployeeBindingPageViewModel; }
            set { DataContext = value; }
        }
    }
}
