/*
 * WPF user control whose Model property reads and writes DataContext, returning null when
 * DataContext is not a RightFillingModuleOpeningSensorViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FillingModuleOpening
{
    /// <summary>
    /// Interaction logic for RightFillingModuleOpeningSensorView.xaml
    /// </summary>
    public partial class RightFillingModuleOpeningSensorView : UserControl
    {
        public RightFillingModuleOpeningSensorView()
        {
            InitializeComponent();
        }

        public RightFillingModuleOpeningSensorViewModel Model
        {
            get => DataContext as RightFillingModuleOpeningSensorViewModel;
            set => DataContext = value;
        }
    }
}
