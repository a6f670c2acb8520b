using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  public partial class FinishPageView : UserControl
  {
    public FinishPageView()
    {
      InitializeComponent();
    }

    public FinishPageViewModel ViewModel
    {
      get { return DataContext as FinishPageViewModel; }
      set { DataContext = value; }
    }
  }
}
