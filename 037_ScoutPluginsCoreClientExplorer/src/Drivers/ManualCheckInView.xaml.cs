/*
 * Code-behind for the manual check-in dialog: setting ViewModel also makes it the data context,
 * and typing in the search box filters the unit grid by name.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    public partial class ManualCheckInView : UserControl
    {
        public ManualCheckInViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;
            }
        }

        private ManualCheckInViewModel _viewModel;
        public ManualCheckInView()
        {
            InitializeComponent();
        }

        private void SearchTextBox_OnValueChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // An empty search text removes all filters, so the grid shows every unit again.
            if (SearchTextBox.MaskedText == string.Empty)
            {
                grdUnits.FilterDescriptors.Clear();

                return;
            }

            // Builds one case-insensitive "contains" filter on the unit name column; e.g. typing
            // "12" keeps any unit whose name contains "12".
            var filterLogic = new Telerik.Windows.Data.CompositeFilterDescriptor()
            {
                LogicalOperator = Telerik.Windows.Data.FilterCompositionLogicalOperator.Or,
            };

            filterLogic.FilterDescriptors.Add(new Telerik.Windows.Data.FilterDescriptor(UnitName.UniqueName,
                Telerik.Windows.Data.FilterOperator.Contains, SearchTextBox.MaskedText, false));

            // The old filters are cleared before the new one is added, so each keystroke replaces
            // the filter instead of stacking another one.
            grdUnits.FilterDescriptors.Clear();
            grdUnits.FilterDescriptors.Add(filterLogic);
        }
    }
}
