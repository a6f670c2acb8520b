using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    /// <summary>
    /// Interaction logic for UnitsPageView.xaml
    /// </summary>
    public partial class UnitsPageView : UserControl
    {
        public UnitsPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or holds another type.
        /// </summary>
        internal ScopesUnitsModel GetViewModel()
        {
            return DataContext as ScopesUnitsModel;
        }

        internal void SetViewModel(ScopesUnitsModel value)
        {
            DataContext = value;
        }
    }
}
