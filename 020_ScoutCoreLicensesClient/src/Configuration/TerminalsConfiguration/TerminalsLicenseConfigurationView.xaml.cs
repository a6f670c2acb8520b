/*
 * Code-behind for the terminals license editing control. Its ViewModel property simply wraps
 * DataContext, so reading it returns null whenever DataContext holds something else.
 */
using System.Windows.Controls;


namespace Scout.CoreLicenses.Client.Configuration.TerminalsConfiguration
{
    public partial class TerminalsLicenseConfigurationView : UserControl
    {
        public TerminalsLicenseConfigurationView()
        {
            this.InitializeComponent();
        }

        public TerminalsLicenseConfigurationViewModel ViewModel
        {
            get { return this.DataContext as TerminalsLicenseConfigurationViewModel; }
            set { this.DataContext = value; }
        }
    }
}
