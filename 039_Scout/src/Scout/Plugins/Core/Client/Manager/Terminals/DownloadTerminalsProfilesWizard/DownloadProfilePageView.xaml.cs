using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  public partial class DownloadProfilePageView : UserControl
  {
    public DownloadProfilePageView()
    {
      InitializeComponent();
    }

    public DownloadProfilePageViewModel ViewModel
    {
      get { return DataContext as DownloadProfilePageViewModel; }
      set { DataContext = value; }
    }
  }
}
