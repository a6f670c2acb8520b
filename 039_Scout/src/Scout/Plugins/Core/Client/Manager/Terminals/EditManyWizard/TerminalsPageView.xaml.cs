/*
 * Filters the rows of a Telerik grid by free text typed into a search box on a page of the bulk
 * terminal-edit wizard. Each change of the box's value goes through SearchTextBox_ValueChanged
 * into FilterEntityList. That method rebuilds a shared list of "contains" conditions, one per
 * looked-up member name, and puts them under OR groups on the grid. The view model is kept only as
 * the control's DataContext, read and written through a cast-based getter and a plain setter.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    public partial class TerminalsPageView : UserControl
    {
        /// <summary>
        /// Reused on every search. It is cleared and refilled each time rather than replaced, so it
        /// only ever holds the conditions for the latest text.
        /// </summary>
        private readonly List<IFilterDescriptor> _ColumnsFilterDescriptors;


        public TerminalsPageView()
        {
            this.InitializeComponent();
            // Created after InitializeComponent, so it is not yet set if a value-changed event
            // fires while the markup loads. The null check in FilterEntityList covers that case.
            _ColumnsFilterDescriptors = new List<IFilterDescriptor>();
        }


        /// <summary>
        /// Uses an "as" cast, so this returns null when DataContext is unset or holds a different
        /// type, rather than throwing.
        /// </summary>
        internal EditManyPages.EditTerminalsPageViewModel GetViewModel()
        {
            return this.DataContext as EditManyPages.EditTerminalsPageViewModel;
        }


        internal void SetViewModel(EditManyPages.EditTerminalsPageViewModel value)
        {
            this.DataContext = value;
        }


        /// <summary>
        /// A null text returns early and leaves the grid's current filter as it is. An empty text
        /// still clears the conditions and installs the OR groups with no column conditions inside.
        /// </summary>
        private void FilterEntityList(string filterText)
        {
            if (this.GridView == null || filterText == null || _ColumnsFilterDescriptors == null)
            {
                return;
            }


            // Drops the conditions from the previous search before any new ones are added.
            _ColumnsFilterDescriptors.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                // Each resource lookup supplies the member name a condition tests, and the same
                // text is matched with Contains. For example, text "12" adds twenty conditions,
                // each checking whether its member contains "12".
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8902), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16544), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9110), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9132), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(10156), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9210), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9160), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8938), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8964), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8992), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6088), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9006), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9020), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(10036), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9042), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9054), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9068), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9096), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16564), FilterOperator.Contains, filterText));
                _ColumnsFilterDescriptors.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16614), FilterOperator.Contains, filterText));
            }


            // Clears the grid's filters first, so repeated searches replace the old OR tree
            // instead of stacking another one beside it.
            GridView.FilterDescriptors.Clear();

            // Every column descriptor sits in this one group, so all of them are combined with
            // OR.
            var dr = new CompositeFilterDescriptor //Udělá OR
            {
                LogicalOperator = FilterCompositionLogicalOperator.Or
            };
            dr.FilterDescriptors.AddRange(_ColumnsFilterDescriptors);

            // This OR group holds only the column group, so at present it adds no extra condition.
            // Any further alternative search groups would go in here.
            var cr = new CompositeFilterDescriptor //Udělá OR
            {
                LogicalOperator = FilterCompositionLogicalOperator.Or
            };
            cr.FilterDescriptors.Add(dr);


            // Adding the descriptor to the grid is the step that makes the grid re-filter its
            // rows.
            GridView.FilterDescriptors.Add(cr);
            //Filterdescriptors ma nastaveno toto: OR -> [OR-> [vyfiltrované sloupečky]]
        }


        /// <summary>
        /// A null box value is turned into an empty string. Because of this, clearing the box still
        /// reaches the clearing path and is not caught by the early return for null.
        /// </summary>
        private void SearchTextBox_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            this.FilterEntityList(this.SearchTextBox.Value == null ? string.Empty : this.SearchTextBox.Value.ToString());
        }
    }
}
