/*
 * Code-behind whose Model property reads and writes the DataContext, giving null when that context
 * is not an ExtendedAddEditTerminalViewModel.
 */
using System.Windows.Controls;
using ExtendedEdit;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public partial class ExtendedEditTerminalView : UserControl
    {
        public ExtendedEditTerminalView()
        {
            InitializeComponent();
        }

        internal ExtendedAddEditTerminalViewModel Model
        {
            get { return DataContext as ExtendedAddEditTerminalViewModel; }
            set { DataContext = value; }
        }
    }
}
