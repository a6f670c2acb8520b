using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// Интерфейс настройки параметров валидации полей ВТС.
    /// </summary>
    public partial class UnitFieldValidationView : UserControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="UnitFieldValidationView"/>.
        /// </summary>
        public UnitFieldValidationView()
        {
            // Must run before the ViewModel setter so the check box and text box bindings exist.
            InitializeComponent();
        }

        /// <summary>
        /// ViewModel для настройки параметров валидации полей ВТС.
        /// </summary>
        public UnitFieldValidationViewModel ViewModel
        {
            // DataContext is the storage; the getter yields null if some other object was set
            // there.
            get { return DataContext as UnitFieldValidationViewModel; }
            set { DataContext = value; }
        }
    }
}
