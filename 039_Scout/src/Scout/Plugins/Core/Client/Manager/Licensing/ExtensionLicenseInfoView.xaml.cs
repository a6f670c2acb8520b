/*
 * Code-behind for the WPF control that hosts the license info dialog; it keeps its view model in
 * the DataContext and exposes dialog view settings.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Interaction logic for ExtensionLicenseInfoView.xaml
    /// </summary>
    public partial class ExtensionLicenseInfoView : UserControl,IDialogView
    {
        #region Constructor

        public ExtensionLicenseInfoView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads null when the DataContext is not an ExtensionLicenseInfoViewModel, because the
        /// getter uses an as cast.
        /// </summary>
        internal ExtensionLicenseInfoViewModel Model
        {
            get { return DataContext as ExtensionLicenseInfoViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// The setter is private, so only this class can assign the settings.
        /// </summary>
        public DialogViewSetttings ViewSettings { get; private set; }

        #endregion
    }
}
