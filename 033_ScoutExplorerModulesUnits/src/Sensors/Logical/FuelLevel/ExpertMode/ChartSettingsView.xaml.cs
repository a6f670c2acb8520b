using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
    /// <summary>
    /// Окно настроек графиков в экспертном режиме обработки данных с датчика уровня топлива
    /// </summary>
    public partial class ChartSettingsView : UserControl
    {
        #region Constructor

        public ChartSettingsView()
        {
            // Loads the XAML markup; named elements are unavailable until this call returns.
            InitializeComponent();
        }

        #endregion
    }
}
