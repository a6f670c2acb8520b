/*
 * Code-behind for the template list: the search box's value becomes a filter on the grid that
 * keeps rows whose ReportName or Description contains the text. The view model is the selection
 * step held in DataContext.
 */
using System.Collections.Generic;

using System.Windows;

using System.Windows.Controls;

using Telerik.Windows;

using Telerik.Windows.Controls;

using Telerik.Windows.Data;



namespace Scout.Plugins.Core.Client.Manager.Reports.ScopesWizards

{

    /// <summary>

    /// Interaction logic for ReportTemplatesPageView.xaml

    /// </summary>

    public partial class ReportTemplatesPageView : UserControl

    {
        #region Fields

        /// <summary>
        /// Reused buffer for the per-field conditions; cleared on every search.
        /// </summary>
        private readonly List<IFilterDescriptor> _filterDescriptors;


        #endregion



        #region Properties


        internal ReportTemplateSelectionStep GetViewModel()
        {
            return DataContext as ReportTemplateSelectionStep;
        }

        internal void SetViewModel(ReportTemplateSelectionStep value)
        {
            DataContext = value;
        }

        #endregion

        public ReportTemplatesPageView()

        {

            InitializeComponent();

            _filterDescriptors = new List<IFilterDescriptor>();
        }


        #region Events Handlers - Private



        private void UpdateSearchFilter(string searchText)
        {

            // A null search text returns before touching the grid, leaving the current filter in
            // place.
            if (GridView == null || searchText == null || _filterDescriptors == null)


            {


                return;


            }

            _filterDescriptors.Clear();



            // Example: typing "tax" adds two conditions, ReportName contains "tax" and Description
            // contains "tax"; an empty text adds none.
            if (!string.IsNullOrEmpty(searchText))
            {

                var nameFilter = new FilterDescriptor(
                    nameof(ReportTemplateViewModel.ReportName),
                    FilterOperator.Contains,
                    searchText);

                _filterDescriptors.Add(nameFilter);


                var descriptionFilter = new FilterDescriptor(
                    nameof(ReportTemplateViewModel.Description),
                    FilterOperator.Contains,
                    searchText);

                _filterDescriptors.Add(descriptionFilter);
            }

            GridView.FilterDescriptors.Clear();

            // The two conditions are ORed so a match in either field keeps the row; the OR group
            // sits inside an AND group as the grid's only filter, and is installed even when
            // empty.
            var compositeOr = new CompositeFilterDescriptor
            {
                LogicalOperator = FilterCompositionLogicalOperator.Or
            };

            compositeOr.FilterDescriptors.AddRange(_filterDescriptors);

            var compositeAnd = new CompositeFilterDescriptor
            {
                LogicalOperator = FilterCompositionLogicalOperator.And
            };

            compositeAnd.FilterDescriptors.Add(compositeOr);

            GridView.FilterDescriptors.Add(compositeAnd);


        }

        #endregion

        #region Events Handlers - Private

        private void ValueChanged(object sender, RadRoutedEventArgs e)
        {

            var searchTextvalue = SearchTextBox.Value;

            // A null box value becomes an empty string, so clearing the box reaches
            // UpdateSearchFilter as an empty search rather than hitting its null guard.
            UpdateSearchFilter(searchTextvalue != null

                ? searchTextvalue.ToString()

             : string.Empty);

        }

        #endregion

    }

}
