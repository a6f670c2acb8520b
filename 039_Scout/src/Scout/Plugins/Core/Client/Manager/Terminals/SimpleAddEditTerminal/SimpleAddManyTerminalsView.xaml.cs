using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.SimpleAddEditTerminal
{
    /// <summary>
    /// Simple mode of the add-many-terminals dialog.
    /// </summary>
    public partial class SimpleAddManyTerminalsView : UserControl
    {
        public SimpleAddManyTerminalsView()
        {
            InitializeComponent();
        }

        internal AddTerminalsViewModel Model
        {
            get { return DataContext as AddTerminalsViewModel; }
            set { DataContext = value; }
        }

        // PasswordBox.Password is not bindable, so the typed password is copied to the model here.
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Model != null)
                Model.Password = pwdBox.Password;
        }
    }
}
