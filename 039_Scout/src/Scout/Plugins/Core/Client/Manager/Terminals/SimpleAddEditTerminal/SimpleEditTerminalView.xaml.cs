/*
 * Code-behind that copies the password from the view model into a PasswordBox when the model is
 * set, and back into the model when the change handler runs.
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals.SimpleAddEditTerminal
{
    using System.Windows;
    using System.Windows.Controls;
    using Scout.Plugins.Core.Client.Login;
    using SimpleEdit;

    public partial class SimpleEditTerminalView : UserControl
    {
        public SimpleEditTerminalView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter reads DataContext, so setting it first lets the null check and copy see the
        /// new model.
        /// </summary>
        internal SimpleEditTerminalViewModel Model { get { return DataContext as SimpleEditTerminalViewModel; } set { DataContext = value; if (Model != null) pwdBox.Password = Model.Password; } }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Without a model, the typed value is simply dropped.
            if (Model != null)
                Model.Password = pwdBox.Password;
        }
    }
}
