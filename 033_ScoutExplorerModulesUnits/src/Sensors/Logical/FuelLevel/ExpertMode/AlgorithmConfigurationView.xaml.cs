using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
   
    /// <summary>
    /// Окно настройки алгоритма обработки данных с датчика уровня топлива в экспертном режиме
    /// </summary>
    public partial class AlgorithmConfigurationView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Конструктор
        /// </summary>
        public AlgorithmConfigurationView()
        {
            // InitializeComponent loads the XAML markup. It must run before any named element of
            // this view is accessed.
            InitializeComponent();

        }

        #endregion
    }
}
