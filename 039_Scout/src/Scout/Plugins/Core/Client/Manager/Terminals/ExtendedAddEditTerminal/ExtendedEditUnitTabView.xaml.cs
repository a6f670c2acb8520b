/*
 * Code-behind for a WPF tab that edits a unit, whose Model property reads and writes the control's
 * DataContext as a UnitViewModel2.
 */
using System.Windows;
using System.Windows.Controls;
using UnitEditing2;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    /// <summary>
    /// Interaction logic for ExtendedEditUnitTabView.xaml
    /// </summary>
    public partial class ExtendedEditUnitTabView : UserControl
    {
        public ExtendedEditUnitTabView()
        {
            InitializeComponent();
        }

        internal UnitViewModel2 Model
        {
            // Gives null when the DataContext is unset or holds another type.
            get => this.DataContext as UnitViewModel2;
            set => this.DataContext = value;
        }
    }
}
