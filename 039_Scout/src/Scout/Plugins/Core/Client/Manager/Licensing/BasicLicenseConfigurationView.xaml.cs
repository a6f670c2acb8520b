/*
 * Code-behind for the basic license configuration view. Its Model property reads and writes the
 * DataContext, so XAML bindings and callers share one view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Licensing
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

        public LicenseConfigurationViewModel Model
        {
            // Returns null when the DataContext is unset or holds another type.
            get { return DataContext as LicenseConfigurationViewModel; }
            set { DataContext = value; }
        }
    }
}
