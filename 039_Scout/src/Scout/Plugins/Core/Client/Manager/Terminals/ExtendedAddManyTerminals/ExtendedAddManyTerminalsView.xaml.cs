/*
 * Code-behind for the view. Model reads and writes DataContext; the `as` cast makes Model return
 * null when DataContext holds some other type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    /// <summary>
    /// Interaction logic for ExtendedAddManyTerminalsView.xaml
    /// </summary>
    public partial class ExtendedAddManyTerminalsView : UserControl
    {
        public ExtendedAddManyTerminalsView()
        {
            InitializeComponent();
        }

        internal global::ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel Model
        {
            get { return DataContext as global::ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel; }
            set { DataContext = value; }
        }
    }
}
