using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// Интерфейс настройки параметров валидации полей.
    /// </summary>
    public partial class FieldValidationView : UserControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="FieldValidationView"/>.
        /// </summary>
        public FieldValidationView()
        {
            // Creates the list and content bindings declared in the markup before a DataContext is
            // assigned.
            InitializeComponent();
        }

        /// <summary>
        /// ViewModel для настройки параметров валидации полей.
        /// </summary>
        public FieldValidationViewModel ViewModel
        {
            // Returns null when DataContext is not a FieldValidationViewModel rather than
            // throwing.
            get { return DataContext as FieldValidationViewModel; }
            set { DataContext = value; }
        }        
    }
}
