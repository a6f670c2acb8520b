/*
 * Code-behind for a WPF user control that loads its XAML and exposes its DataContext as a typed
 * view model.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    /// <summary>
    /// Логика взаимодействия для RetranslationCreateOrEditView.xaml
    /// </summary>
    public partial class RetranslationCreateOrEditView : UserControl
    {
        public RetranslationCreateOrEditView()
        {
            InitializeComponent();
        }

        public RetranslationCreateOrEditViewModel ViewModel
        {
            // Returns null when the DataContext is unset or holds an object of another type.
            get => DataContext as RetranslationCreateOrEditViewModel;
            set => DataContext = value;
        }
    }
}
