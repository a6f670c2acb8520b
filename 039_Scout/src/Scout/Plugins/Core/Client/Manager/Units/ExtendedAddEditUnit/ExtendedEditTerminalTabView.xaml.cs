/*
 * Code-behind for a terminal settings tab. The view model is held in DataContext, and the password
 * is copied by hand between the model and PwdBox in both directions, because a WPF PasswordBox's
 * Password can't be data-bound.
 */
using System.Windows;
using System.Windows.Controls;
using TerminalSettingsEditor;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    public partial class ExtendedEditTerminalTabView : UserControl
    {

        public ExtendedEditTerminalTabView()
        {
            InitializeComponent();
        }

        internal TerminalSettingsViewModel Model
        {
            get => DataContext as TerminalSettingsViewModel;
            set
            {
                DataContext = value;
                // Reads Model again, so a value that is not a TerminalSettingsViewModel leaves the box
                // unchanged.
                if (Model != null)
                    PwdBox.Password = Model.Password;
            }

        }
        /// <summary>
        /// Pushes each edit in the box back to the model, and does nothing while no
        /// TerminalSettingsViewModel is set.
        /// </summary>
        private void PwdChanged(object sender, RoutedEventArgs e)
        {
            if (Model != null)
                Model.Password = PwdBox.Password;

        }
    }
}
