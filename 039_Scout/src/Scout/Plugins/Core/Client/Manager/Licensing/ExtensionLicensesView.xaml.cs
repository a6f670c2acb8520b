/*
 * Code-behind for the extension licenses view. A double-click handled by gridView_MouseDoubleClick
 * runs the view model's EditCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Interaction logic for ExtensionLicensesView.xaml
    /// </summary>
    public partial class ExtensionLicensesView : UserControl
    {
        public ExtensionLicensesView()
        {
            InitializeComponent();
        }

        internal ExtensionLicensesViewModel Model
        {
            get { return DataContext as ExtensionLicensesViewModel; }
            set { DataContext = value; }
        }

        private void gridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Without an ExtensionLicensesViewModel as DataContext, Model is null and the
            // double-click is ignored.
            if (Model == null)
                return;

            // CanExecute is checked first, so a double-click does nothing while the command is
            // disabled.
            if (Model.EditCommand.CanExecute())
                Model.EditCommand.Execute();
        }
    }
}
