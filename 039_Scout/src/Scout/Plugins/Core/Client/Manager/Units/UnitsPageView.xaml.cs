using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Interaction logic for UnitsPageView.xaml
    /// </summary>
    public partial class UnitsPageView : UserControl
    {
        /// <summary>
        /// Reused on every search change and cleared first, so the filters never stack up across
        /// keystrokes.
        /// </summary>
        private readonly List<IFilterDescriptor> _searchFilterList;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsPageView"/> class.
        /// Sets up the units manager view and initializes search filtering.
        /// </summary>
        public UnitsPageView()
        {
            InitializeComponent();
            _searchFilterList = new List<IFilterDescriptor>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the view model associated with this view.
        /// </summary>
        public UnitsPageViewModel ViewModel
        {
            get { return DataContext as UnitsPageViewModel; }
            set { DataContext = value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handles search text change by building filter descriptors for grid search.
        /// </summary>
        /// <param name="value">The search text value.</param>
        private void SetSearchTextFilter(string value)
        {
            // A null value leaves the current grid filters untouched. The handler below passes an
            // empty string instead, which reaches the clearing path.
            if (GridView == null || value == null || _searchFilterList == null)
            {
                return;
            }

            // Clearing first means an empty search ends with an empty Or group, so no search
            // filter is left on the grid.
            _searchFilterList.Clear();

            if (!string.IsNullOrEmpty(value))
            {
                // Add filter field search parameters
                _searchFilterList.Add(new FilterDescriptor("UnitName", FilterOperator.Contains, value));
                // The dotted paths reach into nested objects of each row, and all sixteen columns
                // share the same search text.
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.UnitType", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.Make", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.Model", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.Version", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.Inside", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("UnitTypeDto.Passive", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("OlsonTimeZoneViewModel.CountryIso2Code", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("OlsonTimeZoneViewModel.OlsonTimeZone", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("OlsonTimeZoneViewModel.CommonName", FilterOperator.Contains, value));
                // Contains is used on every column, including voltage and the UnitTypeDto flags,
                // so the match is applied to each value as text.
                _searchFilterList.Add(new FilterDescriptor("CurrentBatteryVoltage", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("CspData.Qacs", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("CspData.CompanyNumber", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("CspData.PurchaseOrder", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("CspData.Feature", FilterOperator.Contains, value));
                _searchFilterList.Add(new FilterDescriptor("CspData.AgreementName", FilterOperator.Contains, value));
            }

            // Every existing grid filter is removed here, including any a user set through column
            // headers, not only earlier search filters.
            GridView.FilterDescriptors.Clear();
            // The Or group makes a row match when any one column contains the text, for example
            // "ab" matches a row whose Model alone contains it.
            var temp = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
            temp.FilterDescriptors.AddRange(_searchFilterList);
            // The Or group is wrapped in an And group, which ends up as the single entry in the
            // grid's filter list.
            var filterGroup = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
            filterGroup.FilterDescriptors.Add(temp);
            GridView.FilterDescriptors.Add(filterGroup);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the value changed, updates search filter.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void SearchTextBox_ValueChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            object value = SearchTextBox.Value;
            // A null mask value becomes an empty string, so clearing the box also clears the
            // search filter.
            SetSearchTextFilter(value != null ? value.ToString() : string.Empty);
        }
        #endregion
    }
}
