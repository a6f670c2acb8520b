using System.Windows.Controls;
using AddManyTerminalsDialogs;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    /// <summary>
    /// The add-many-terminals dialog: shows the simple or extended view its model holds.
    /// </summary>
    public partial class AddTerminalsView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings = new DialogViewSetttings();

        public AddTerminalsView()
        {
            InitializeComponent();
        }

        internal AddManyTerminalsDialogViewModel Model
        {
            get { return DataContext as AddManyTerminalsDialogViewModel; }
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
