/*
 * Code-behind for a user control whose Model property is a typed view over its DataContext.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Filtration
{
    /// <summary>
    /// Interaction logic for FiltrationView.xaml
    /// </summary>
    public partial class FiltrationView : UserControl
    {
        public FiltrationView()
        {
            InitializeComponent();
        }

        public FiltrationViewModel Model
        {
            get
            {
                // Gives null when DataContext is empty or holds another type.
                return DataContext as FiltrationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
