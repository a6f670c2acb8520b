/*
 * Code-behind for the retranslators list control: loads the XAML and offers the DataContext as a
 * typed RetranslatorsViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslators
{
    /// <summary>
    /// Логика взаимодействия для RetranslatorsView.xaml
    /// </summary>
    public partial class RetranslatorsView : UserControl
    {
        public RetranslatorsView()
        {
            InitializeComponent();
        }

        public RetranslatorsViewModel ViewModel
        {
            // Null when the DataContext is not a RetranslatorsViewModel.
            get => DataContext as RetranslatorsViewModel;
            set => DataContext = value;
        }
    }
}
