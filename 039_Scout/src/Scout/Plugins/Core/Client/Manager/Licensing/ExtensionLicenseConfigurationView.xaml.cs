/*
 * Code-behind for a WPF control that shows an extension license configuration; its data lives
 * entirely in the DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Interaction logic for ExtensionLicenseConfigurationView.xaml
    /// </summary>
    public partial class ExtensionLicenseConfigurationView : UserControl
    {
        #region Constructor

        public ExtensionLicenseConfigurationView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties 

        /// <summary>
        /// Uses an as cast, so it reads null whenever the DataContext holds anything but a
        /// LicenseConfigurationViewModel.
        /// </summary>
        public LicenseConfigurationViewModel Model
        {
            get { return DataContext as LicenseConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion 
    }
}
