/*
 * Filters the users grid from a search box, keeping rows whose user name, serial, phonetic name or
 * organisation name contains the typed text. Each value change rebuilds the grid's whole filter.
 * SetViewModel stores the view model as the DataContext, which Model reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    public partial class UsersPageView : UserControl
    {
        private readonly List<IFilterDescriptor> _filters;

        public UsersPageView()
        {
            this.InitializeComponent();
            _filters = new List<IFilterDescriptor>();
        }
        internal UsersWizardViewModel Model => this.DataContext as UsersWizardViewModel;

        internal void SetViewModel(UsersWizardViewModel value)
        {
            this.DataContext = value;
        }

        private void UpdateFiltering(string text)
        {
            // A null text leaves the current filter in place, while an empty text still goes on to
            // clear the search terms.
            if (this.GridView == null || text == null || _filters == null)
            {
                return;
            }

            _filters.Clear();

            if (!string.IsNullOrEmpty(text))
            {
                _filters.Add(new FilterDescriptor("UserName", FilterOperator.Contains, text));
                _filters.Add(new FilterDescriptor("UserSerial", FilterOperator.Contains, text));
                _filters.Add(new FilterDescriptor("PhoneticName", FilterOperator.Contains, text));
                _filters.Add(new FilterDescriptor("OrganisationName", FilterOperator.Contains, text));
            }

            // Clearing first keeps repeated calls from stacking old filters on the grid.
            this.GridView.FilterDescriptors.Clear();

            // Or joins the four matches, so typing "ann" keeps a row whose OrganisationName
            // contains "ann" even when its UserName does not.
            CompositeFilterDescriptor innerFilter = new CompositeFilterDescriptor() { LogicalOperator = FilterCompositionLogicalOperator.Or };
            innerFilter.FilterDescriptors.AddRange(_filters);

            CompositeFilterDescriptor outerFilter = new CompositeFilterDescriptor() { LogicalOperator = FilterCompositionLogicalOperator.And };
            outerFilter.FilterDescriptors.Add(innerFilter);

            this.GridView.FilterDescriptors.Add(outerFilter);
        }

        private void TextBox_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            object content = this.SearchTextBox.Value;
            // A null value becomes an empty string, so the search terms are cleared rather than
            // skipped.
            this.UpdateFiltering(content != null ? content.ToString() : string.Empty);
        }
    }
}
