using System.Windows.Controls;
using RecalculationModels;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards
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

        internal void SetViewModel(RecalculationUnitsModel value)
        {
            DataContext = value;
        }
    }
}
