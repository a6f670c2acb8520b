using System.Windows.Controls;
using RecalculationModels;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards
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

        internal void SetViewModel(RecalculationWelcomeModel value)
        {
            DataContext = value;
        }
    }
}
