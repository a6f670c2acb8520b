/*
 * Code-behind for the mail content page, which exposes its DataContext as the typed view model and
 * rebinds the templates combo box after a button click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.Properties;
using Telerik.Windows.Controls;
using Keyboard = System.Windows.Input.Keyboard;
using UserControl = System.Windows.Controls.UserControl;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// View for the mail content settings.
    /// </summary>
    public partial class MailContentSettingsView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MailContentSettingsView"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MailContentSettingsView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the view model of the view.
        /// </summary>
        public MailContentSettingsViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as MailContentSettingsViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so it runs after the click has been handled. Clearing and
            // setting the DataContext again makes the combo box read its bindings from the view
            // model anew.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                TemplatesComboBox.DataContext = null;
                TemplatesComboBox.DataContext = ViewModel;
            }));
        }

        #endregion
    }
}
