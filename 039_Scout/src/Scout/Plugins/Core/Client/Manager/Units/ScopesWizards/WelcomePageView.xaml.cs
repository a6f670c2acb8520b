using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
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

        /// <summary>
        /// Null when DataContext is unset or holds another type.
        /// </summary>
        internal ScopesWelcomeModel GetViewModel()
        {
            return DataContext as ScopesWelcomeModel;
        }

        internal void SetViewModel(ScopesWelcomeModel value)
        {
            DataContext = value;
        }
    }
}
