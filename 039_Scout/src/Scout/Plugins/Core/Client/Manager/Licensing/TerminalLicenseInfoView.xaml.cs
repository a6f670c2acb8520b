/*
 * Code-behind for a dialog user control that shows terminal license information. Its view model is
 * stored as the DataContext.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    ///     Interaction logic for TerminalLicenseInfoView.xaml
    /// </summary>
    public partial class TerminalLicenseInfoView : UserControl, IDialogView
    {
        public TerminalLicenseInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns null when DataContext is unset or holds some other type.
        /// </summary>
        internal TerminalLicenseInfoViewModel Model
        {
            get { return this.DataContext as TerminalLicenseInfoViewModel; }

            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings { get; private set; }
    }
}
