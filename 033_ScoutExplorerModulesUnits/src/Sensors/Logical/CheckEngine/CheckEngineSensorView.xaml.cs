/*
 * Code-behind for the check-engine sensor control: it loads its XAML and exposes the DataContext
 * as a typed view model.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.CheckEngine
{
    /// <summary>
    /// Interaction logic for CheckEngineSensorView.xaml
    /// </summary>
    public partial class CheckEngineSensorView : UserControl
    {
        #region Properties
        public CheckEngineSensorViewModel Model
        {
            get
            {
                // The as cast yields null when the DataContext is unset or of another type.
                return DataContext as CheckEngineSensorViewModel;
            }
            set { DataContext = value; }
        }
        #endregion
        #region ctor
        public CheckEngineSensorView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
