using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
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
