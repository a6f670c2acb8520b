using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// Интерфейс настройки параметров валидации полей водителя.
    /// </summary>
    public partial class DriverFieldValidationView : UserControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DriverFieldValidationView"/>.
        /// </summary>
        public DriverFieldValidationView()
        {
            // Must run before the ViewModel setter is used, since the bindings in the markup are
            // created here.
            InitializeComponent();
        }

        /// <summary>
        /// ViewModel для настройки параметров валидации полей водителя.
        /// </summary>
        public DriverFieldValidationViewModel ViewModel
        {
            // The view model lives in DataContext, so it is inherited by child bindings; the
            // getter returns null if DataContext holds any other type.
            get { return DataContext as DriverFieldValidationViewModel; }
            set { DataContext = value; }
        }
    }
}
