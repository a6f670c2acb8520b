/*
 * Code-behind that keeps a PasswordBox and a TerminalEditViewModel's Password in step by hand,
 * copying the password each way.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public partial class ExtendedEditTerminalTabView : UserControl
    {
        public ExtendedEditTerminalTabView()
        {
            InitializeComponent();
        }

        private void PwdBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if(Model != null)
                Model.Password = PwdBox.Password;
        }

        internal TerminalEditViewModel Model
        {
            get { return DataContext as TerminalEditViewModel; }
            set
            {
                // DataContext is set first so the Model getter reads the new value; a null or
                // other-typed value skips the copy.
                DataContext = value;

                if(Model != null)
                    PwdBox.Password = Model.Password;
            }
        }
    }
}
