/*
 * Code-behind for the terminal selection page: it holds a TerminalsPageViewModel2 as its
 * DataContext and filters the grid from the search box. Each change of the search box value
 * rebuilds a list of Contains filters, one per member name read from the string table. The filters
 * are joined with Or, so a row matches when any of those members contains the text. That group
 * replaces every filter the grid had. An empty search text adds no conditions to the group.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Terminals.AssignTerminalsToCompanyWizard
{
    /// <summary>
    /// Interaction logic for TerminalsPageView.xaml
    /// </summary>
    public partial class TerminalsPageView : UserControl
    {
        /// <summary>
        /// Reused across searches and cleared at the start of each FilterGrid call, so conditions
        /// for older text never linger.
        /// </summary>
        private readonly List<IFilterDescriptor> _filterDescriptors;

        public TerminalsPageView()
        {
            InitializeComponent();
            _filterDescriptors = new List<IFilterDescriptor>();
        }

        internal AssignTerminalsViewModels.TerminalsPageViewModel2 GetViewModel()
        {
            // Returns null when DataContext is unset or holds another type.
            return DataContext as AssignTerminalsViewModels.TerminalsPageViewModel2;
        }

        internal void SetViewModel(AssignTerminalsViewModels.TerminalsPageViewModel2 value)
        {
            DataContext = value;
        }

        private void FilterGrid(string searchText)
        {
            // A null text returns early and leaves the previous filter in place. The value-changed
            // handler passes an empty string instead of null, so clearing still runs.
            if (GridView == null || searchText == null || _filterDescriptors == null)
                return;

            _filterDescriptors.Clear();

            if (!string.IsNullOrEmpty(searchText))
            {
                // Each descriptor matches rows whose member, named by the looked-up resource
                // string, contains searchText.
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8902), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6114), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9110), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9132), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9190), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9210), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8938), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8964), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8992), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6088), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9006), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9020), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(10036), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9042), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9054), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9068), Telerik.Windows.Data.FilterOperator.Contains, searchText));
                _filterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9096), Telerik.Windows.Data.FilterOperator.Contains, searchText));
            }

            // Existing grid filters, including any set elsewhere, are removed so that only the new
            // group applies.
            GridView.FilterDescriptors.Clear();

            // Or inside the group: with text "12", a row matches if any one of the listed members
            // contains "12".
            var filter = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
            filter.FilterDescriptors.AddRange(_filterDescriptors);
            // The outer And wrapper holds the single Or group as its only condition.
            var compositeDescriptor = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
            compositeDescriptor.FilterDescriptors.Add(filter);
            GridView.FilterDescriptors.Add(compositeDescriptor);
        }

        private void SearchTextBox_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            // Value is an object whose ToString gives the text. Null maps to an empty string so
            // the filter is cleared rather than skipped.
            var radMaskedTextBox = SearchTextBox.Value;
            FilterGrid(radMaskedTextBox != null ? radMaskedTextBox.ToString() : string.Empty);
        }
    }
}
