/*
 * Code-behind for the wizard's welcome page that exposes its DataContext as a typed view model.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
  public partial class EmployeeBindingWelcomePageView : UserControl
  {
    public EmployeeBindingWelcomePageView()
    {
      InitializeComponent();
    }

    public EmployeeBindingWelcomePageViewModel ViewModel
    {
      // Returns null when DataContext holds another type.
      get => DataContext as EmployeeBindingWelcomePageViewModel;
      set => DataContext = value;
    }
  }
}
