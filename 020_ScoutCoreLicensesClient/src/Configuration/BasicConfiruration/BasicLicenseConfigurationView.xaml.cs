/*
 * WPF user control code-behind whose ViewModel property is a typed view onto the control's
 * DataContext.
 */
using System.Windows.Controls;

namespace Scout.CoreLicenses.Client.Configuration.BasicConfiruration
{
    /// <summary>
    /// Interaction logic for BasicLicenseConfigurationView.xaml
    /// </summary>
    public partial class BasicLicenseConfigurationView : UserControl
    {
        public BasicLicenseConfigurationView()
        {
            InitializeComponent();
        }

        public BasicLicenseConfigurationViewModel ViewModel {
            get
            {
                // Returns null when DataContext is unset or holds any other type, since the as
                // cast does not throw.
                return this.DataContext as BasicLicenseConfigurationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
