using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  public partial class WelcomePageView : UserControl
  {
    public WelcomePageView()
    {
      InitializeComponent();
    }

    public WelcomePageViewModel ViewModel
    {
      get { return DataContext as WelcomePageViewModel; }
      set { DataContext = value; }
    }
  }
}
