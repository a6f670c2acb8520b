/*
 * Code-behind for the cleaning-equipment sensor control: it loads its XAML, exposes the
 * DataContext as a typed view model, and refreshes that model's sensor list whenever the control
 * loads.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.CleaningEquipment
{
    /// <summary>
    /// Interaction logic for CleaningEquipmentSensorView.xaml
    /// </summary>
    public partial class CleaningEquipmentSensorView : UserControl
    {
        #region Properties
        public CleaningEquipmentSensorViewModel Model
        {
            get
            {
                return DataContext as CleaningEquipmentSensorViewModel;
            }
            set { DataContext = value; }
        }
        #endregion
        #region ctor
        public CleaningEquipmentSensorView()
        {
            InitializeComponent();
            // Model must be assigned before Loaded fires, because the handler dereferences it.
            Loaded += (sender,args) => Model.UpdateSensors();
        }
        #endregion
    }
}
