/*
 * WPF user control whose ViewModel property is a typed view of its DataContext: setting it
 * replaces the DataContext, and reading it yields null whenever the DataContext holds anything
 * other than a UnitHistoryTabViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    public partial class UnitHistoryTabView : UserControl
    {
        public UnitHistoryTabView()
        {
            InitializeComponent();
        }

        internal UnitHistoryTabViewModel ViewModel
        {
            get { return DataContext as UnitHistoryTabViewModel; }
            set { DataContext = value; }
        }
    }
}
